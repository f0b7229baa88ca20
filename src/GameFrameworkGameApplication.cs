using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// The state machine: states by name, one current; each frame delivers the pending messages,
    /// then updates the current state.
    /// </summary>
    public class GameApplication : MonoBehaviour
    {
        public MessageService messageService = new MessageService();
        Dictionary<string, SceneState> m_States = new Dictionary<string, SceneState>();
        SceneState m_CurrentState;

        public void AddGameState(SceneState state)
        {
            m_States.Add(state.name, state);
        }

        public SceneState GetGameStateByName(string name)
        {
            SceneState state;
            m_States.TryGetValue(name, out state);
            return state;
        }

        public SceneState GetCurrentState()
        {
            return m_CurrentState;
        }

        /// <summary>
        /// Ends the current state and begins the named one; an unknown name leaves no state running.
        /// </summary>
        public void ChangeState(string name)
        {
            Debug.Log("ChangeState: " + (m_CurrentState == null ? "-" : m_CurrentState.name) + " -> " + name);
            if (m_CurrentState != null)
            {
                m_CurrentState.end();
            }
            m_CurrentState = GetGameStateByName(name);
            if (m_CurrentState != null)
            {
                m_CurrentState.begin();
            }
        }

        protected virtual void Update()
        {
            messageService.Update();
            if (m_CurrentState != null)
            {
                m_CurrentState.update();
            }
        }

        protected virtual void OnGUI()
        {
            if (m_CurrentState != null)
            {
                m_CurrentState.onGUI();
            }
        }
    }
}
