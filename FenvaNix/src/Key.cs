/*
 * Wraps one on-screen keyboard label at a fixed position and works out, for arrow-key navigation,
 * the position of the neighbouring key in each direction. It uses the row-end positions Row0 to
 * Row4 and the current keyboard type, both read from Keyboard_old. Each navigation method returns
 * a key position, or -1 when no neighbour is defined. Select and Deselect recolour the label to
 * show focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaNix
{
	internal class Key
	{

		/// <summary>
		/// Position in one flat ordering with the rows laid end to end; each RowN holds the
		/// position of the last key in that row.
		/// </summary>
		private int				m_Index;                
		private string			m_Text;    
		private string			m_CapsText;    
		private bool			m_bCaps;
		private Label			m_Label;


		public Key(int Index, Label lbl) 
		{                
			m_Index = Index;
			m_Label = lbl;
		}


		public bool CapsLock
		{
			get {return m_bCaps;}
			set {m_bCaps = value;}
		}
          
		/// <summary>
		/// Reads and writes the label's text directly, so there is no separate copy to keep in
		/// sync.
		/// </summary>
		public string sKey
		{
			get {return m_Label.Text;}
			set {m_Label.Text = value;}
		}

		/// <summary>
		/// Rows after the first move up by subtracting the length of the row above, which keeps the
		/// column. Keys in the first row wrap to the bottom.
		/// </summary>
		public int KeyUp()
		{
			
			//on first row
			if (m_Index <= Keyboard_old.Row0)
			{
				//if type is numeric, or return
				if ((int)Keyboard_old.m_KeyBoardType == (int)Keyboard_old.KeyboardType.NumericKeypad)
					return (System.Math.Min(Keyboard_old.Row3, m_Index + Keyboard_old.Row2 + 1));
				else
				{
					//2 key wide depending on index
					if (m_Index <= 2)
						return (Keyboard_old.Row3 + 1);
					else if (m_Index <= 4)
						return (Keyboard_old.Row3 + 2);
					else if (m_Index <= 6)
						return (Keyboard_old.Row3 + 3);
					else if (m_Index <= Keyboard_old.Row0)
						return (Keyboard_old.Row4);
					else
						return (-1);
				}
			}
			//on second row
			else if (m_Index > Keyboard_old.Row0 && m_Index <= Keyboard_old.Row1)
				return(m_Index - Keyboard_old.Row0 - 1);
				
			//on third row
			else if (m_Index > Keyboard_old.Row1 && m_Index <= Keyboard_old.Row2)
				return(m_Index - (Keyboard_old.Row1 - Keyboard_old.Row0));
				
			//on fourth row
			else if (m_Index > Keyboard_old.Row2 && m_Index <= Keyboard_old.Row3)
				return(m_Index - (Keyboard_old.Row2 - Keyboard_old.Row1));
				
			//on fifth row
			else if (m_Index > Keyboard_old.Row3 && m_Index <= Keyboard_old.Row4)
			{
				// Keys in the fifth row are wide, so each one maps to a fixed column in the fourth
				// row instead of using an offset.
				if (m_Index == Keyboard_old.Row4)
					return (Keyboard_old.Row2 + 8);
				else if (m_Index == Keyboard_old.Row4 - 1)
					return (Keyboard_old.Row2 + 6);
				else if (m_Index == Keyboard_old.Row4 - 2)
					return (Keyboard_old.Row2 + 4);
				else if (m_Index == Keyboard_old.Row4 - 3)
					return (Keyboard_old.Row2 + 1);
				else 
					return (-1);
			}
			return (-1);
		}

        /// <summary>
        /// Moves to the same column in the next row by adding the current row's length. For
        /// example, if Row0 were 9 and Row1 were 19, position 12 would go to 12 + 10 = 22. The last
        /// key of each row goes to the last key of the next row.
        /// </summary>
        public int KeyDown()
        {
			
			//last key in row
			if (m_Index == Keyboard_old.Row0)
				return (Keyboard_old.Row1);
			else if (m_Index == Keyboard_old.Row1)
				return (Keyboard_old.Row2);
			else if (m_Index == Keyboard_old.Row2)
				return (Keyboard_old.Row3);

			if (m_Index == Keyboard_old.Row3){
				// On the numeric keypad the last key of the fourth row jumps to the fixed position
				// 9; other layouts go to the last bottom key.
				if ((int)Keyboard_old.m_KeyBoardType == (int)Keyboard_old.KeyboardType.NumericKeypad)
					return (9);
				else
					return (Keyboard_old.Row4);
			}
			
			
			//on first fow
			if (m_Index <= Keyboard_old.Row0)
				return (m_Index + Keyboard_old.Row0 + 1);
				
			//on second row
			else if (m_Index > Keyboard_old.Row0 && m_Index <= Keyboard_old.Row1)
				return (m_Index + (Keyboard_old.Row1 - Keyboard_old.Row0));
				
			//on third row
			else if (m_Index > Keyboard_old.Row1 && m_Index <= Keyboard_old.Row2)
				return (m_Index + Keyboard_old.Row2 - Keyboard_old.Row1);
				
			//on fourth row
			else if (m_Index > Keyboard_old.Row2 && m_Index <= Keyboard_old.Row3)
			{
				//if type is numeric, or return
				if ((int)Keyboard_old.m_KeyBoardType == (int)Keyboard_old.KeyboardType.NumericKeypad)
					return (m_Index- (Keyboard_old.Row2 + 1));
				else
				{
					//2 key wide depending on index
					if (m_Index <= (Keyboard_old.Row2 + 3))
						return (Keyboard_old.Row3 + 1);
					else if (m_Index <= (Keyboard_old.Row2 + 5))
						return (Keyboard_old.Row3 + 2);
					else if (m_Index <= (Keyboard_old.Row2 + 7))
						return (Keyboard_old.Row3 + 3);
					else if (m_Index <= Keyboard_old.Row3)
						return (Keyboard_old.Row4);
					else
						return (-1);
				}
			}
			//on fifth row
			else if (m_Index > Keyboard_old.Row3)
			{
				// Bottom keys wrap to fixed top-row positions. Each of these lies in the top-row
				// span that KeyUp maps back to the same bottom key.
				if (m_Index == Keyboard_old.Row4)
					return (7);
				else if (m_Index == Keyboard_old.Row4 - 1)
					return (5);
				else if (m_Index == Keyboard_old.Row4 - 2)
					return (3);
				else if (m_Index == Keyboard_old.Row4 - 3)
					return (0);
				else 
					return (-1);
			}
			return (-1);
        }


        /// <summary>
        /// The first key of a row wraps to the last key of that same row rather than moving to the
        /// row above.
        /// </summary>
        public int KeyLeft()
        {
			
			//last key in row
			if (m_Index == Keyboard_old.Row2)
				return (Keyboard_old.Row2 - 1);
			
			//if first column
			if (m_Index == 0)
				return (Keyboard_old.Row0);
			if (m_Index == Keyboard_old.Row0 + 1)
				return (Keyboard_old.Row1);
			if (m_Index == Keyboard_old.Row1 + 1)
				return (Keyboard_old.Row2);
			if (m_Index == Keyboard_old.Row2 + 1)
				return (Keyboard_old.Row3);
			if (m_Index == Keyboard_old.Row3 + 1)
				return (Keyboard_old.Row4);
				
			
			return (m_Index - 1);
			

        }

        /// <summary>
        /// Mirrors KeyLeft, so the last key of a row wraps to that row's first key.
        /// </summary>
        public int KeyRight()
        {
			
			//last key in row
			if (m_Index == Keyboard_old.Row0)
				return (0);
			if (m_Index == Keyboard_old.Row1)
				return (Keyboard_old.Row0 + 1);
			if (m_Index == Keyboard_old.Row2)
				return (Keyboard_old.Row1 + 1);
			if (m_Index == Keyboard_old.Row3)
				return (Keyboard_old.Row2 + 1);
			if (m_Index == Keyboard_old.Row4)
				return (Keyboard_old.Row3 + 1);
			
			
			// Has no upper bound check, so a position past Row4 is returned unchanged plus one.
			return (m_Index + 1);
			

        }
        

		public void Select()
		{
			m_Label.BackColor = BaseForm.FocusedButtonBackColor;
		}
		public void Deselect()
		{
			// Restores white whatever colour the label had before it was selected.
			m_Label.BackColor = System.Drawing.Color.White;
		}

	}
}
