/*
 * Holds a slide's display duration and transition type; the constructor always replaces the
 * default duration of 5.
 */
namespace FenvaNix
{
	public class Slide
	{
		int m_duration = 5;
		TransitionType m_oTransitionType;

		public Slide(TransitionType t,int Duration)
		{
			m_duration=Duration;
			m_oTransitionType=t;
		}
		public int Duration
		{
			get
			{
				return m_duration;
			}
		}
		public TransitionType TransitionType
		{
			get
			{
				return m_oTransitionType;
			}
		}
	}
}
