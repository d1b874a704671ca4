// Stand-in for UnityEngine's MonoBehaviour: coroutines and the destroy token, written from the game's callers.
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> m_Coroutines;
        internal CancellationTokenSource m_DestroyCts;

        public CancellationToken destroyCancellationToken
        {
            get
            {
                if (m_DestroyCts == null)
                {
                    m_DestroyCts = new CancellationTokenSource();
                    if (m_Destroyed)
                    {
                        m_DestroyCts.Cancel();
                    }
                }
                return m_DestroyCts.Token;
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (m_Destroyed || (object)m_GameObject == null || !m_GameObject.m_LifeActive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null || m_Coroutines == null)
            {
                return;
            }
            foreach (Coroutine co in m_Coroutines.ToArray())
            {
                if (co.m_Root == routine)
                {
                    Coroutines.Stop(co);
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }
    }
}
