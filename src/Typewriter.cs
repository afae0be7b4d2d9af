/*
 * Reveals a rich-text string step by step in a UI Text, one letter or one word per step. Steps are
 * m_typeDelay seconds apart, after an initial m_beginTypeDelay. SetTargetString prepares the text
 * and a copy with its colour values zeroed. Each step shows the typed prefix followed by the rest
 * of the zeroed copy inside a zero-alpha colour tag, so the unrevealed text still takes its place
 * in the layout.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class Typewriter : MonoBehaviour
{
    [SerializeField]
    Text m_text;
    [SerializeField]
    TextUnit m_textUnit;
    [SerializeField]
    float m_beginTypeDelay = 0.1f;
    [SerializeField]
    float m_typeDelay = 0.1f;

    int m_typingIndex = 0;
    float m_typeTimer = 0.0f;
    string m_targetString = string.Empty;
    string m_targetBlankedString = string.Empty;

    public void SetTargetString(string targetString)
    {
        // A colour value without alpha digits gets opaque ones, so its zeroed copy is transparent
        // rather than black.
        m_targetString = Regex.Replace(targetString, "<color=#([0-9a-fA-F]{3}|[0-9a-fA-F]{6})>", m => m.Value.Insert(m.Length - 1, "f".Multiply(m.Groups[1].Length / 3)));
        m_targetBlankedString = BlankColors(m_targetString);
        m_typingIndex = 0;

        m_text.text = string.Empty;

        // Whether to start depends on the original string. Empty input leaves the timer at 0, so
        // nothing types. Otherwise the first step waits for m_beginTypeDelay, or happens at once
        // when that delay is 0 or less.
        if (targetString.Length > 0)
        {
            if (m_beginTypeDelay > 0.0f)
            {
                m_typeTimer = m_beginTypeDelay;
            }
            else
            {
                TypeNext();
            }
        }
        else
        {
            m_typeTimer = 0.0f;
        }
    }

    public bool IsTyping()
    {
        return m_typeTimer > 0.0f;
    }

    public void Skip()
    {
        if (m_typingIndex < m_targetString.Length)
        {
            m_text.text = m_targetString;
            m_typingIndex = m_targetString.Length;
            m_typeTimer = 0.0f;
        }
    }

    void Update()
    {
        if (m_typeTimer > 0)
        {
            m_typeTimer -= Time.deltaTime;
            if (m_typeTimer <= 0)
            {
                TypeNext();
            }
        }
    }

    void TypeNext()
    {
        if (m_textUnit == TextUnit.Letter)
        {
            // Spaces are passed over so no step reveals only a space. For "Hi yo" the steps show
            // H, then "Hi ", then "Hi y", then "Hi yo".
            do
            {
                ++m_typingIndex;
            } while (m_typingIndex < (m_targetString.Length-1) && m_targetString[m_typingIndex] == ' ');
        }
        else if (m_textUnit == TextUnit.Word)
        {
            // A space followed by a tag jumps past the next two '>' characters, so a tagged span
            // shows in one step. Otherwise the index moves to the next space.
            if (m_typingIndex < (m_targetString.Length - 2) && m_targetString.Substring(m_typingIndex, 2) == " <")
            {
                m_typingIndex = m_targetString.IndexOf('>', m_typingIndex + 1);
                m_typingIndex = m_targetString.IndexOf('>', m_typingIndex + 1) + 1;
            }
            else
            {
                m_typingIndex = m_targetString.IndexOf(' ', m_typingIndex+1);
            }
        }

        if (m_typingIndex == -1)
        {
            m_typingIndex = m_targetString.Length;
        }
        m_text.text = m_targetString.Substring(0, m_typingIndex) + "<color=#0000>" + m_targetBlankedString.Substring(m_typingIndex, m_targetString.Length - m_typingIndex) + "</color>";

        if (m_typingIndex < m_targetString.Length)
        {
            // The timer is re-armed only while text remains, which ends the Update countdown after
            // the last step.
            m_typeTimer = m_typeDelay;
        }
    }

    string BlankColors(string src)
    {
        int index = 0;
        do
        {
            // Each colour value's hex digits become the same number of zeros, so <color=#ff0000ff>
            // becomes <color=#00000000>. Length and all other characters stay unchanged, so
            // indexes still match m_targetString.
            index = src.IndexOf("<color=#", index);
            if (index != -1)
            {
                index += 8;
                int end = src.IndexOf(">", index+1);
                src = src.Remove(index, end-index).Insert(index, "0".Multiply(end-index));
                index += 12;
            }
        } while (index != -1);

        return src;
    }

    enum TextUnit
    {
        Letter,
        Word,
    }
}
