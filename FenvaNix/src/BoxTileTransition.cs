/*
 * Reveals a slide as a grid of squares that grow outward from their centres by one ring per frame,
 * copying each band through CopyRect. The constructor sizes the grid from the larger screen side
 * so the squares fill their cells after m_frames calls to Step.
 */
using System;
using System.Drawing;

namespace FenvaNix
{

public class BoxTileTransition : Transition
{
	Rectangle m_boundingRect;
	int m_index;
	int m_frames;
	int m_bandWidth;
	int m_bandHeight;
	int m_gridWidth;
	int m_gridHeight;
	int	m_xOffset;
	int m_yOffset;

	public BoxTileTransition(bool bPortrait,Slide slide, ITransitionable t) : base(slide.Duration)
	{
		int SQUARE_COUNT = 6;

		int width = t.GetWidth();
		int height = t.GetHeight();

		m_boundingRect = new Rectangle(0, 0, width, height);
		int maxDimension = Math.Max(width, height);

		// m_frames is both the ring count and half a cell in bands; e.g. 240x320 gives 320 / 11 =
		// 29 frames and divisor 58, and the loop stops at band 1 since 58 * 6 = 348 >= 319, so
		// cells are 58 pixels.
		m_frames = maxDimension / (SQUARE_COUNT * 2 - 1);
		int divisor = 2 * m_frames;

		m_bandWidth = 1;

		while ((m_bandWidth * divisor * SQUARE_COUNT) < (maxDimension - 1))
			m_bandWidth++;

		m_bandHeight = m_bandWidth;

		m_gridWidth = m_bandWidth * divisor;
		m_gridHeight = m_bandHeight * divisor;
		// Centres the grid on the leftover space: 240 % 58 = 8 gives -4, and 320 % 58 = 30 gives
		// -15.
		m_xOffset = -(width % m_gridWidth) / 2;
		m_yOffset = -(height % m_gridHeight) / 2;
	}


public override void Step(ITransitionable t)
{
	if (m_index >= m_frames)
		return;
	int maxWidth  = m_boundingRect.Width + m_gridWidth;
	int maxHeight = m_boundingRect.Height + m_gridHeight;

	for (int x = -m_xOffset; x < maxWidth; x += m_gridWidth)
	{
		for (int y = -m_yOffset; y < maxHeight; y += m_gridHeight)
		{
			// The top, bottom, left and right bands form the ring at m_index, spanning from
			// -(m_index + 1) to +(m_index + 1) bands around (x, y); with m_index 0 and band 1 they
			// fill the 2x2 block at the point.
			Rectangle rect = new Rectangle(x - ((m_index + 1) * m_bandWidth), 
										   y - ((m_index + 1) * m_bandHeight), 
										   (m_index * 2 + 1) * m_bandWidth, 
										   m_bandHeight);
			if (rect.IntersectsWith(m_boundingRect))
			{
				rect.Intersect(m_boundingRect);
				t.CopyRect(rect);
			}

			rect = new Rectangle(x - (m_index * m_bandWidth), 
								 y + (m_index * m_bandHeight), 
								 (m_index * 2 + 1) * m_bandWidth, 
								 m_bandHeight);
			if (rect.IntersectsWith(m_boundingRect))
			{
				rect.Intersect(m_boundingRect);
				t.CopyRect(rect);
			}

			rect = new Rectangle(x - ((m_index + 1) * m_bandWidth), 
								 y - (m_index * m_bandHeight), 
								 m_bandWidth, 
								 (m_index * 2 + 1) * m_bandHeight);
			if (rect.IntersectsWith(m_boundingRect))
			{
				rect.Intersect(m_boundingRect);
				t.CopyRect(rect);
			}

			rect = new Rectangle(x + (m_index * m_bandWidth), 
								 y - ((m_index + 1) * m_bandHeight), 
								 m_bandWidth, 
								 (m_index * 2 + 1) * m_bandHeight);
			if (rect.IntersectsWith(m_boundingRect))
			{
				rect.Intersect(m_boundingRect);
				t.CopyRect(rect);
			}
		}
	}

	m_index++;
}

public override bool IsDone()
{
	return (m_index >= m_frames);
}
}
}
