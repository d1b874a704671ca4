// Stand-in for Cinemachine 2's CinemachineTargetGroup: weighted members with radii; the group's transform sits at the centre of their weighted bounding box.
using System;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        public void AddMember(Transform t, float weight, float radius)
        {
            int index = m_Targets.Length;
            Array.Resize(ref m_Targets, index + 1);
            m_Targets[index] = new Target { target = t, weight = weight, radius = radius };
        }

        public void RemoveMember(Transform t)
        {
            int index = FindMember(t);
            if (index >= 0)
            {
                Target[] targets = new Target[m_Targets.Length - 1];
                Array.Copy(m_Targets, 0, targets, 0, index);
                Array.Copy(m_Targets, index + 1, targets, index, m_Targets.Length - index - 1);
                m_Targets = targets;
            }
        }

        public int FindMember(Transform t)
        {
            for (int i = 0; i < m_Targets.Length; i++)
            {
                if (m_Targets[i].target == t)
                {
                    return i;
                }
            }
            return -1;
        }

        void LateUpdate()
        {
            DoUpdate();
        }

        internal void DoUpdate()
        {
            float maxWeight = 0f;
            float weightSum = 0f;
            Vector3 average = Vector3.zero;
            foreach (Target t in m_Targets)
            {
                if (t.target != null && t.weight > 0.0001f)
                {
                    weightSum += t.weight;
                    average += t.target.position * t.weight;
                    maxWeight = Mathf.Max(maxWeight, t.weight);
                }
            }
            if (weightSum <= 0.0001f)
            {
                return;
            }
            average /= weightSum;
            bool first = true;
            Bounds bounds = new Bounds(average, Vector3.zero);
            foreach (Target t in m_Targets)
            {
                if (t.target != null && t.weight > 0.0001f)
                {
                    float w = t.weight / maxWeight;
                    float r = t.radius * w * 2f;
                    Bounds member = new Bounds(Vector3.Lerp(average, t.target.position, w), new Vector3(r, r, r));
                    if (first)
                    {
                        bounds = member;
                        first = false;
                    }
                    else
                    {
                        bounds.Encapsulate(member);
                    }
                }
            }
            // This always takes the bounding-box centre and leaves rotation untouched, while
            // Cinemachine's target group can take the weighted average through m_PositionMode and
            // can set rotation through m_RotationMode.
            transform.position = bounds.center;
        }
    }
}
