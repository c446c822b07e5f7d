/*
 * Picks the next slide transition as a family plus a direction. RandomEx supplies a fixed,
 * repeating order of indexes, and GetRandomTransition maps each index to a TransitionType. The
 * constructor's Reset sets the index range before the first GetTransition.
 */
using System.Windows.Forms;


namespace FenvaNix
{
	public class TransitionMgr
	{
		int TRANSITION_COUNT = 10;

		public TransitionMgr()
		{
			m_Random.Reset(TRANSITION_COUNT);
		}

public TransitionType GetTransition()
{
	return GetRandomTransition();
}

		private RandomEx m_Random = new RandomEx();

private TransitionType GetRandomTransition()
{

	FamilyType oFamilyType;
	// Families without a direction (None, BoxOut, BoxTile) keep TopDown, and indexes outside the
	// enum fall back to FamilyType.None.
	DirectionType oDirectionType=DirectionType.TopDown;
	TransitionType oType;

	TransitionTypeIndex t=(TransitionTypeIndex)m_Random.Next();

	switch (t)
	{
		case TransitionTypeIndex.None:
			oFamilyType=FamilyType.None;
			break;
		case TransitionTypeIndex.WipeLeftRight:
			oFamilyType=FamilyType.Wipe;
			oDirectionType=DirectionType.LeftRight;
			break;
		case TransitionTypeIndex.WipeRightLeft:
			oFamilyType=FamilyType.Wipe;
			oDirectionType=DirectionType.RightLeft;
			break;
		case TransitionTypeIndex.WipeBottomUp:
			oFamilyType=FamilyType.Wipe;
			oDirectionType=DirectionType.BottomUp;
			break;
		case TransitionTypeIndex.WipeTopDown:
			oFamilyType=FamilyType.Wipe;
			oDirectionType=DirectionType.TopDown;
			break;
		case TransitionTypeIndex.BoxOut:
			oFamilyType=FamilyType.BoxOut;
			break;
		case TransitionTypeIndex.TileFillLeftRight:
			oFamilyType=FamilyType.TileFill;
			oDirectionType=DirectionType.LeftRight;
			break;
		case TransitionTypeIndex.TileFillRightLeft:
			oFamilyType=FamilyType.TileFill;
			oDirectionType=DirectionType.RightLeft;
			break;
		case TransitionTypeIndex.TileFillBottomUp:
			oFamilyType=FamilyType.TileFill;
			oDirectionType=DirectionType.BottomUp;
			break;
		case TransitionTypeIndex.TileFillTopDown:
			oFamilyType=FamilyType.TileFill;
			oDirectionType=DirectionType.TopDown;
			break;
		case TransitionTypeIndex.BoxTile:
			oFamilyType=FamilyType.BoxTile;
			break;
		default:
			oFamilyType=FamilyType.None;
			break;
	}
	
	// oType can be set field by field without construction only because TransitionType is a value
	// type.
	oType.oFamilyType=oFamilyType;
	oType.oDirectionType=oDirectionType;
	return oType;
}
/// <summary>
/// Values 0 to 10 match the range RandomEx yields for a count of 10.
/// </summary>
private enum TransitionTypeIndex

		{
			None=0					,//	None
			WipeLeftRight			,//       =wipe(0) dir=lr
			WipeRightLeft			,//       =wipe(0) dir=rl
			WipeBottomUp			,//       =wipe(0) dir=bt
			WipeTopDown				,//       =wipe(0) dir=tb
			BoxOut					,//       =boxOut(0)
			TileFillLeftRight		,//       =tileFill(0) dir=lr 
			TileFillRightLeft		,//       =tileFill(0) dir=rl
			TileFillBottomUp		,//       =tileFill(0) dir=bottom
			TileFillTopDown			,//       =tileFill(0) dir=top
			BoxTile					//       =BoxTile(0)
		}

}


/// <summary>
/// Walks from both ends toward the middle; with a count of 10 each cycle yields 10, 0, 9, 1, 8, 2,
/// 7, 3, 6, 4, 5 and then repeats.
/// </summary>
public class RandomEx
{
		int m_MaxCount =0;
		bool m_Forward=false;
		int m_Diff =0;
		int m_CurrentCount=0;

		
		public RandomEx()
		{
			
		}

		/// <summary>
		/// Clearing m_Diff makes the next call restart the cycle at Count.
		/// </summary>
		public void Reset(int Count)
		{
			m_MaxCount = Count;
			m_Diff =0;
		}
		int CheckRange()
		{
			// Any value outside 0 to m_MaxCount is reported as 0.
			if ( (m_CurrentCount > m_MaxCount)||(m_CurrentCount < 0))
			{
				return 0;
			}
			else
			{
				return m_CurrentCount;
			}
		}
		
		  public int Next()
		  {
			  	

				  if (m_Diff == 0)
				  {
					  m_Forward = false;
					  m_Diff = m_MaxCount;
				  	  m_CurrentCount = m_MaxCount;

					  return (CheckRange());
				  }
				  // The last value of a cycle is the middle, m_MaxCount / 2 (5 for 10), after
				  // which m_Diff is 0 and the next call restarts.
				  if (m_Diff == 1)
				  {
					  m_CurrentCount = (m_MaxCount/2);
					  m_Diff--;
					  return (CheckRange());
				  }
	
				  if (m_Forward==true) 
				  {
					  m_CurrentCount = (m_CurrentCount+m_Diff);
				  }
				  else 
				  {
					  m_CurrentCount = (m_CurrentCount-m_Diff);
				  }

				  m_Forward = !m_Forward;
				  m_Diff--;
				  
				 return CheckRange();
		  }
		
		


	}
}
