/// <summary>
/// Keeps a float sum and count of ints and recomputes their mean on each AddValue; SetAverage
/// restarts from one value, and GetAverage is 0 before any.
/// </summary>
public class RunningAverage
{
	private float m_total;
	private float m_num;
	private float m_average;
	
	public RunningAverage()
	{
	}
	
	public void SetAverage(int average)
	{
		m_total = 0;
		m_num = 0;
		
		m_average = 0;
		
		AddValue(average);
	}
	
	public void AddValue(int value)
	{
		m_total += value;
		m_num++;
		m_average = m_total / m_num;
	}
	
	public float GetAverage()
	{
		return m_average;
	}
}
