/*
 * Chooses which source positions to keep when shrinking sourceSize positions to targetSize. Set
 * stores the sizes, Reset must run before the first Next, and each Next returns the next kept
 * index.
 */
using System;

namespace FenvaNix
{
    public class Stepper
    {
        private int m_sourceSize;
        private int m_stepSize;
        private int m_sum;
        private int m_index;

        public Stepper(int sourceSize, int targetSize)
        {
            Set(sourceSize, targetSize);
        }

        public void Set(int sourceSize, int targetSize)
        {
            if (sourceSize < 0 || targetSize < 0)
            {
                throw new ApplicationException("The m_stepper is being set improperly");
            }

            m_sourceSize = sourceSize;
            m_stepSize = 0;
            if (targetSize < sourceSize)
            {
                // This is the number of positions to drop; when the target is not smaller it stays
                // zero and every index is kept.
                m_stepSize = sourceSize - targetSize;
            }
        }

        public void Reset()
        {
            // Starting half a step in spreads the skips evenly: source 10 and target 4 start at 3
            // and yield 0, 3, 5, 8.
            m_sum = m_stepSize == m_sourceSize ? 0 : m_stepSize / 2;
            m_index = -1;
        }

        public int Next()
        {
            do
            {
                m_index++;
                m_sum += m_stepSize;
                if (m_sum <= m_sourceSize)
                {
                    break;
                }
                m_sum -= m_sourceSize;
            } while (true);

            return m_index;
        }
    }
}
