// Stand-in for the IL2CPP bridge (Il2CppSystem and UnhollowerBaseLib): the wrapped delegate, list
// and array types that src/ passes to the game, each holding a managed value.
using System.Collections.Generic;

namespace Il2CppSystem
{
    public class Action
    {
        private readonly System.Action m_action;

        private Action(System.Action action)
        {
            m_action = action;
        }

        public static implicit operator Action(System.Action action) => new Action(action);

        public static Action operator +(Action a, Action b) => new Action(a?.m_action + b?.m_action);

        public void Invoke() => m_action?.Invoke();
    }
}

namespace Il2CppSystem.Collections.Generic
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}

namespace UnhollowerBaseLib
{
    public class Il2CppReferenceArray<T>
    {
        private readonly T[] m_items;

        private Il2CppReferenceArray(T[] items)
        {
            m_items = items;
        }

        public static implicit operator Il2CppReferenceArray<T>(T[] items) => new Il2CppReferenceArray<T>(items);

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)m_items).GetEnumerator();
    }
}
