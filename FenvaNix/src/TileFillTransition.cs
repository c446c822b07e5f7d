/*
 * Reveals a slide in square tiles of m_gridSize, where each tile is filled by a square that grows
 * from one corner by m_stride pixels per Step. The direction picks the corner and shifts the grid
 * so whole tiles meet the matching screen edges.
 */
using System;
using System.Drawing;

namespace FenvaNix
{
public class TileFillTransition : Transition
{
	Rectangle m_boundingRect;
	int m_frames;
	int m_index;
	int m_direction;
	int m_stride;
	int m_gridSize;
	int m_xOffset;
	int m_yOffset;

	public TileFillTransition(bool bPortrait,Slide slide, ITransitionable t) : base(slide.Duration)
	{
		TransitionType  Trans=slide.TransitionType;
		m_direction = (int)Trans.oDirectionType;
		int width = t.GetWidth();
		int height = t.GetHeight();

		m_boundingRect = new Rectangle(0, 0, width, height);
		int maxDimension = Math.Max(width, height);

		// E.g. a 320 side gives divisor 1, 320 / 16 = 20 frames and a 320 grid; 640 gives divisor
		// 3, 213 / 16 = 13 frames and a 208 grid.
		int divisor = maxDimension / 170;
		m_frames = maxDimension / divisor;
		m_stride = 16;
		
		m_frames /= m_stride;
		m_gridSize = m_stride * m_frames;

		switch((DirectionType) m_direction)
		{
			case DirectionType.RightLeft:
				// Shifts the grid left so a tile edge lines up with the right screen edge; a width
				// of 240 with a 320 grid gives -80.
				m_xOffset = -(m_gridSize - width % m_gridSize);
				break;
			case DirectionType.BottomUp:
				m_xOffset = -(m_gridSize - width % m_gridSize);
				m_yOffset = -(m_gridSize - height % m_gridSize);
				break;
			case DirectionType.TopDown:
				break;
			case DirectionType.LeftRight:
			default:
				m_yOffset = -(m_gridSize - height % m_gridSize);
				break;
		}
	}


public override void Step(ITransitionable t)
{
	if (m_index >= m_frames)
		return;

	int maxWidth = m_boundingRect.Width + m_gridSize;
	int maxHeight = m_boundingRect.Height + m_gridSize;

	int pos1 = (m_index + 1) * m_stride;
	int pos2 = (m_index + 1) * m_stride;

	// copy the bits

	int xSrc1, ySrc1, xSrc2, ySrc2, xDest, yDest;

	switch((DirectionType) m_direction)
	{
		// Sets the corner the copied square grows from: TopDown starts at the tile's top-left,
		// RightLeft at top-right, BottomUp at bottom-right and LeftRight at bottom-left.
		case DirectionType.TopDown:
			xSrc1 = 0;
			ySrc1 = pos2 - m_stride;
			xSrc2 = pos1;
			ySrc2 = 0;
			xDest = pos1;
			yDest = pos2 - m_stride;
			break;
		case DirectionType.RightLeft:
			xSrc1 = m_gridSize - pos1;
			ySrc1 = pos2 - m_stride;
			xSrc2 = m_gridSize - pos1 - m_stride;
			ySrc2 = 0;
			xDest = m_gridSize - pos1 - m_stride;
			yDest = m_gridSize - pos2;
			break;
		case DirectionType.BottomUp:
			xSrc1 = m_gridSize - pos1;
			ySrc1 = m_gridSize - pos2;
			xSrc2 = m_gridSize - pos1 - m_stride;
			ySrc2 = m_gridSize - pos2;
			xDest = m_gridSize - pos1 - m_stride;
			yDest = m_gridSize - pos2;
			break;
		case DirectionType.LeftRight:
		default:
			xSrc1 = 0;
			ySrc1 = m_gridSize - pos2;
			xSrc2 = pos2 - m_stride;
			ySrc2 = m_gridSize - pos2;
			xDest = pos2 - m_stride;
			yDest = m_gridSize - pos2;
			break;
	}

	for (int x = m_xOffset; x < maxWidth; x += m_gridSize)
	{
		for (int y = m_yOffset; y < maxHeight; y += m_gridSize)
		{
			// src1 and src2 are the strips added this frame and only decide whether the tile
			// touches the screen; the copy itself covers the whole pos1 x pos2 square.
			Rectangle src1 = new Rectangle(x + xSrc1, y + ySrc1, pos1, m_stride);
			Rectangle src2 = new Rectangle(x + xSrc2, y + ySrc2, m_stride, pos2);

			if (src2.IntersectsWith(m_boundingRect) || src1.IntersectsWith(m_boundingRect))
				t.CopyRect(x + xSrc1, y + ySrc2, pos1, pos2);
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
