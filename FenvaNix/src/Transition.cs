/*
 * Runs slide-to-slide screen transitions. CreateTransition picks a subclass from the slide's
 * transition family. Each Step copies a piece of the new image to the screen through
 * ITransitionable.CopyRect, and IsDone reports when the sequence is finished. Wipe and box-out
 * transitions derive a frame count from a target duration at 15 ms per frame, capped by the screen
 * size, and pace their movement with a Stepper. Portrait mode uses shorter durations.
 */
using System;
using System.Drawing;

/**
 * @fn Transition
 * @brief Base class for screen to screen transition.
 */
namespace FenvaNix
{
    public abstract class Transition
    {
        // milliseconds per frame your transitions run at
        protected const int GoalMsPerFrame = 15;

        protected int m_slideDuration;

        public abstract void Step(ITransitionable t);

        public abstract bool IsDone();

        protected Transition(int slideDuration)
        {
            m_slideDuration = slideDuration;
        }

        /// <summary>
        /// For a 5000 ms slide this returns 15 while frames remain and 5000 once IsDone is true, so
        /// the last delay is the slide's own duration.
        /// </summary>
        public virtual int GetDelay()
        {
            int delay = GoalMsPerFrame;
            if (IsDone())
                delay = m_slideDuration;

            return delay;
        }

        /// <summary>
        /// None, Default and any unlisted family fall back to a full copy; BoxTile is handled by
        /// TileFillTransition, the same class as TileFill.
        /// </summary>
        public static Transition CreateTransition(bool bPortrait, Slide slide, ITransitionable t)
        {
            Transition transition;
            TransitionType ss = slide.TransitionType;
            switch (ss.oFamilyType)
            {
                case FamilyType.None:
                    transition = new CopyTransition(slide);
                    break;
                case FamilyType.Wipe:
                    transition = new WipeTransition(bPortrait, slide, t);
                    break;
                case FamilyType.BoxOut:
                    transition = new BoxOutTransition(bPortrait, slide, t);
                    break;
                case FamilyType.TileFill:
                    transition = new TileFillTransition(bPortrait, slide, t);
                    break;
                case FamilyType.BoxTile:
                    transition = new TileFillTransition(bPortrait, slide, t);
                    break;
                case FamilyType.Default:
                default:
                    transition = new CopyTransition(slide);
                    break;
            }
            return transition;
        }

        #region Helpers

        /// <summary>
        /// Copies a centred span×span grid of stride-sized squares and returns the time taken.
        /// Example: a 320×240 surface with span 4 and stride 10 gives sq_width 40, x from 140 to
        /// 180 and y from 100 to 140, so 16 squares are copied.
        /// </summary>
        private static TimeSpan DrawSquares(ITransitionable t, int span, int stride)
        {
            int sq_width = span * stride;
            int x_start = (t.GetWidth() - sq_width) / 2;
            int x_stop = x_start + sq_width;
            int y_start = (t.GetHeight() - sq_width) / 2;
            int y_stop = y_start + sq_width;

            DateTime start = DateTime.Now;

            /* Copy squares from old bitmap to new bitmap */
            for (int y = y_start; y < y_stop; y += stride)
                for (int x = x_start; x < x_stop; x += stride)
                    t.CopyRect(x, y, stride, stride);

            return DateTime.Now - start;
        }

        #endregion
    }
    /**
         * @class CopyTransition
         * @brief Transition whose copies from the new bitmap to the screen
         */

    public class CopyTransition : Transition
    {
        private bool m_isDone;

        public CopyTransition(Slide slide)
            : base(slide.Duration)
        {
        }
        /// <summary>
        /// Copies the whole surface in one call, so the transition is done after the first Step.
        /// </summary>
        public override void Step(ITransitionable t)
        {
            t.CopyRect(0, 0, t.GetWidth(), t.GetHeight());
            m_isDone = true;
        }

        public override bool IsDone()
        {
            return m_isDone;
        }
    }


    /**
    * @class WipeTransition
    * @brief Transition whose copies a strip of the new screen over the old
    */
    public class WipeTransition : Transition
    {
        /// <summary>
        /// This starting value is replaced in the constructor by the duration- and size-based
        /// count.
        /// </summary>
        private int m_frames = 2 * 40;
        private int m_index;
        private DirectionType m_direction;
        private int m_oldDelta;    // its safest to do this sort of stepping incrementally 
        private int m_span;
        private Rectangle m_bounds;
        private Stepper m_stepper;
        private int TransitionDuration;
        /// <summary>
        /// Portrait uses 300 ms and swaps LeftRight with RightLeft; landscape uses 3000 ms. For a
        /// 640-wide landscape wipe, m_frames = min(3000 / 15, 640) = 200; in portrait it is min(20,
        /// 640) = 20.
        /// </summary>
        public WipeTransition(bool bPortrait, Slide slide, ITransitionable t)
            : base(slide.Duration)
        {
            TransitionType ss = slide.TransitionType;
            m_direction = ss.oDirectionType;

            m_bounds = new Rectangle(0, 0, t.GetWidth(), t.GetHeight());

            if (bPortrait)
            {
                // Portrait mode: shorter transition and mirrored horizontal direction
                TransitionDuration = 300;
                if (m_direction == DirectionType.LeftRight) m_direction = DirectionType.RightLeft;
                else if (m_direction == DirectionType.RightLeft) m_direction = DirectionType.LeftRight;
            }
            else
            {
                TransitionDuration = 3000;
            }


            // m_oldDelta starts at 0 for TopDown and RightLeft and at the full span for BottomUp
            // and LeftRight; that is the edge from which the first strip is measured.
            switch (m_direction)
            {
                case DirectionType.TopDown:
                    m_oldDelta = 0;
                    m_span = t.GetHeight();
                    break;
                case DirectionType.BottomUp:
                    m_oldDelta = t.GetHeight();
                    m_span = t.GetHeight();
                    break;
                case DirectionType.LeftRight:
                    m_oldDelta = t.GetWidth();
                    m_span = t.GetWidth();
                    break;
                case DirectionType.RightLeft:
                    m_oldDelta = 0;
                    m_span = t.GetWidth();
                    break;
            }

            m_frames = Math.Min(TransitionDuration / GoalMsPerFrame, m_span);

            m_stepper = new Stepper(m_span, m_frames);
            // Advances the stepper once before the first Step.
            m_stepper.Next();
        }

        /// <summary>
        /// Copies the strip between the previous position and the new one, then stores the new
        /// position. For BottomUp and LeftRight the stepper value is counted from the far edge.
        /// With height 240 and BottomUp, a first value of 12 gives delta 228 and band 12, so rows
        /// 228 to 239 are copied.
        /// </summary>
        public override void Step(ITransitionable t)
        {
            int delta = m_stepper.Next();
            int band;

            if ((DirectionType.BottomUp == m_direction)
                || ((DirectionType.LeftRight == m_direction)))
            {
                delta = m_span - delta;
                band = m_oldDelta - delta;    // want band positive here
            }
            else
                band = delta - m_oldDelta;    // want band positive here
            m_oldDelta = delta;


            int width = m_bounds.Width;
            int height = m_bounds.Height;
            Rectangle rect;
            switch (m_direction)
            {
                case DirectionType.TopDown:
                default:
                    rect = new Rectangle(0, delta - band, width, band);
                    break;
                case DirectionType.BottomUp:
                    rect = new Rectangle(0, delta, width, band);
                    break;
                case DirectionType.LeftRight:
                    rect = new Rectangle(delta, 0, band, height);
                    break;
                case DirectionType.RightLeft:
                    rect = new Rectangle(delta - band, 0, band, height);
                    break;
            }

            // Strips wholly outside the surface are skipped, and partly outside ones are clipped
            // before copying.
            if (rect.IntersectsWith(m_bounds))
            {
                rect.Intersect(m_bounds);
                t.CopyRect(rect);
            }
            m_index++;
        }

        /// <summary>
        /// Done after m_frames calls to Step.
        /// </summary>
        public override bool IsDone()
        {
            return m_index >= m_frames;
        }
    }
    /// <summary>
    /// Grows a box from the centre; each step copies only the ring between the previous box and the
    /// new one.
    /// </summary>
    public class BoxOutTransition : Transition
    {

        private int m_frames;
        private int m_index;
        private Stepper m_horzStepper;
        private Stepper m_vertStepper;
        private Rectangle m_boundingRect;
        private int m_oldXDelta;
        private int m_oldYDelta;
        private int TransitionDuration;
        
        public BoxOutTransition(bool bPortrait, Slide slide, ITransitionable t)
            : base(slide.Duration)
        {
            // Frames are min(duration / 15, half the shorter side): a 320×240 landscape surface
            // gives min(66, 120) = 66, and portrait gives 20.
            TransitionDuration = bPortrait ? 300 : 1000;

            m_slideDuration = slide.Duration;

            int width = t.GetWidth();
            int height = t.GetHeight();
            m_boundingRect = new System.Drawing.Rectangle(0, 0, width, height);

            int min = Math.Min(width, height);
            m_frames = Math.Min(TransitionDuration / GoalMsPerFrame, min / 2);

            // Each stepper covers half a side, because the box grows outward from the centre in
            // both directions.
            m_horzStepper = new Stepper(width / 2, m_frames);
            m_horzStepper.Next();
            m_vertStepper = new Stepper(height / 2, m_frames);
            m_vertStepper.Next();
        }

        /// <summary>
        /// Example on 320×240 with centre (160,120): old deltas (10,8) and new (14,11) give xBand 4
        /// and yBand 3. The left band is x 146 to 150 and y 112 to 128; the top band is x 146 to
        /// 174 and y 109 to 112.
        /// </summary>
        public override void Step(ITransitionable t)
        {
            if (m_index > m_frames)
                return;

            int xDelta = m_horzStepper.Next();
            int yDelta = m_vertStepper.Next();

            int xBand = xDelta - m_oldXDelta;
            int yBand = yDelta - m_oldYDelta;

            m_oldXDelta = xDelta;
            m_oldYDelta = yDelta;

            int centerX = m_boundingRect.Width / 2;
            int centerY = m_boundingRect.Height / 2;

            Rectangle rect;

            // Side bands are xBand wide and span only the old box's height, leaving the corners to
            // the top and bottom bands.
            rect = new Rectangle(centerX - xDelta, centerY - yDelta + yBand,
                xBand, (yDelta * 2 - yBand * 2));
            if (rect.IntersectsWith(m_boundingRect))
            {
                rect.Intersect(m_boundingRect);
                t.CopyRect(rect);
            }

            rect = new Rectangle(centerX + xDelta - xBand, centerY - yDelta + yBand,
                xBand, (yDelta * 2 - yBand * 2));
            if (rect.IntersectsWith(m_boundingRect))
            {

                rect.Intersect(m_boundingRect);
                t.CopyRect(rect);
            }

            // Top and bottom bands are the full new width 2*xDelta and yBand tall, which covers
            // the corners.
            rect = new Rectangle(centerX - xDelta, centerY - yDelta,
                xDelta * 2, yBand);
            if (rect.IntersectsWith(m_boundingRect))
            {
                rect.Intersect(m_boundingRect);
                t.CopyRect(rect);
            }

            rect = new Rectangle(centerX - xDelta, centerY + yDelta - yBand,
                xDelta * 2, yBand);
            if (rect.IntersectsWith(m_boundingRect))
            {
                rect.Intersect(m_boundingRect);
                t.CopyRect(rect);
            }
            m_index++;
        }

        /// <summary>
        /// Done once Step has run m_frames + 1 times; the guard at the top of Step uses the same
        /// bound.
        /// </summary>
        public override bool IsDone()
        {
            return m_index > m_frames;
        }
    }
}
