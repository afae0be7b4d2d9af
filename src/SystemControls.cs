/*
 * Panel that binds each view controller to the player's system for its category, skipping
 * categories the player has none of, and shows the cursor. Escape or Tab hides the cursor again
 * and destroys the panel's GameObject.
 */
using UnityEngine;

public class SystemControls : MonoBehaviour
{
    [SerializeField]
    SystemModuleViewController[] m_controllers;

    void Awake()
    {
        
    }

	void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab))
        {
            Cursor.visible = false;
            Destroy(gameObject);
        }
    }

    public void SetPlayer(Player player)
    {
        foreach (var controller in m_controllers)
        {
            var system = player.GetPower().GetSystem(controller.m_systemCategory);
            if (system)
            {
                controller.SetPoweredSystem(system);
            }
        }
        Cursor.visible = true;
    }
}
