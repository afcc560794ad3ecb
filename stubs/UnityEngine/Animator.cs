// Stand-in for Unity's Mecanim: a controller the host fills with states (tag, length, the state
// that follows, animation events, StateMachineBehaviours) and transitions on triggers and bools.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
    }

    /// <summary>
    /// Only the tag test exists here; Unity's AnimatorStateInfo also reports the state's name hash,
    /// length, normalized time and more.
    /// </summary>
    public struct AnimatorStateInfo
    {
        readonly AnimatorState state;
        internal AnimatorStateInfo(AnimatorState state) { this.state = state; }

        public bool IsTag(string tag) => state.tag == tag;
    }

    /// <summary>A state: it loops while length is 0, else moves to next when length has run.</summary>
    public sealed class AnimatorState
    {
        internal readonly string name, tag, next;
        internal readonly float length;
        internal bool subMachineEntry;
        internal readonly List<(float time, string method)> events = new List<(float, string)>();
        internal readonly List<Type> behaviours = new List<Type>();

        internal AnimatorState(string name, string tag, float length, string next)
        {
            this.name = name;
            this.tag = tag;
            this.length = length;
            this.next = next;
        }

        /// <summary>An animation event: the method is called on the object's behaviours at time.</summary>
        public AnimatorState Event(float time, string method)
        {
            events.Add((time, method));
            return this;
        }

        public AnimatorState Behaviour<T>() where T : StateMachineBehaviour
        {
            behaviours.Add(typeof(T));
            return this;
        }

        /// <summary>The state is a sub-machine's entry: entering it sends OnStateMachineEnter first.</summary>
        public AnimatorState SubMachineEntry()
        {
            subMachineEntry = true;
            return this;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimatorState> states = new List<AnimatorState>();
        internal readonly List<(string from, string to, string parameter, bool? value)> transitions = new List<(string, string, string, bool?)>();
        internal readonly List<Type> behaviours = new List<Type>();

        public RuntimeAnimatorController(string name) { this.name = name; }

        /// <summary>Adds a state; the first one is the default.</summary>
        public AnimatorState State(string name, string tag = null, float length = 0, string next = null)
        {
            var state = new AnimatorState(name, tag, length, next);
            states.Add(state);
            return state;
        }

        /// <summary>A behaviour on the whole machine: it hears every state.</summary>
        public RuntimeAnimatorController Behaviour<T>() where T : StateMachineBehaviour
        {
            behaviours.Add(typeof(T));
            return this;
        }

        /// <summary>From a state (null: from any other state) when the trigger is set; the transition uses it up.</summary>
        public RuntimeAnimatorController OnTrigger(string from, string to, string trigger)
        {
            transitions.Add((from, to, trigger, null));
            return this;
        }

        public RuntimeAnimatorController OnBool(string from, string to, string parameter, bool value)
        {
            transitions.Add((from, to, parameter, value));
            return this;
        }

        internal AnimatorState Find(string name) => states.First(s => s.name == name);
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController controller;
        RuntimeAnimatorController made;
        readonly List<(AnimatorState state, StateMachineBehaviour behaviour)> instances = new List<(AnimatorState, StateMachineBehaviour)>();
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        internal AnimatorState current;
        float stateTime;

        public float speed = 1;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                controller = value;
                made = null;
                current = null;
            }
        }

        public void SetTrigger(string name) => triggers.Add(name);
        /// <summary>
        /// Bools, floats and ints share one table keyed by name, so GetFloat reads a bool as 1 or
        /// 0, and no parameter has to be declared; Unity warns when a name or type does not match a
        /// parameter the controller defines.
        /// </summary>
        public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetInteger(string name, int value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? v : 0;

        public T GetBehaviour<T>() where T : StateMachineBehaviour => GetBehaviours<T>().FirstOrDefault();

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            Make();
            return instances.Select(i => i.behaviour).OfType<T>().ToArray();
        }

        void Make()
        {
            if (made == controller || controller == null) return;
            made = controller;
            instances.Clear();
            foreach (var type in controller.behaviours)
                instances.Add((null, (StateMachineBehaviour)Activator.CreateInstance(type)));
            foreach (var state in controller.states)
                foreach (var type in state.behaviours)
                    instances.Add((state, (StateMachineBehaviour)Activator.CreateInstance(type)));
        }

        /// <summary>On activation the machine starts again from its default state with its parameters cleared.</summary>
        internal void Rebind()
        {
            current = null;
            values.Clear();
            triggers.Clear();
        }

        IEnumerable<StateMachineBehaviour> On(AnimatorState state) =>
            instances.Where(i => i.state == null || i.state == state).Select(i => i.behaviour).ToList();

        bool Holds((string from, string to, string parameter, bool? value) t) =>
            (t.from == null ? t.to != current.name : t.from == current.name)
            && (t.value == null ? triggers.Contains(t.parameter) : (GetFloat(t.parameter) == 1) == t.value);

        void Enter(AnimatorState state)
        {
            current = state;
            stateTime = 0;
            // The path hash and layer index given to behaviours are 0 here, where Unity passes the
            // sub-machine's hash and the real layer.
            if (state.subMachineEntry)
                foreach (var b in On(state)) b.OnStateMachineEnter(this, 0);
            foreach (var b in On(state))
                if (isActiveAndEnabled && current == state) b.OnStateEnter(this, new AnimatorStateInfo(state), 0);
        }

        void Switch(string to)
        {
            var old = current;
            foreach (var b in On(old)) b.OnStateExit(this, new AnimatorStateInfo(old), 0);
            if (isActiveAndEnabled && current == old) Enter(controller.Find(to));
        }

        internal void Tick(float deltaTime)
        {
            if (controller == null || speed == 0) return;
            Make();
            if (current == null) Enter(controller.states[0]);
            if (!isActiveAndEnabled || current == null) return;
            // The state changes at once on the first matching transition, any-state ones first,
            // with no exit time or blending; Unity transitions can have an exit time and a
            // duration during which both states play.
            var transition = controller.transitions.Where(t => t.from == null).Concat(controller.transitions.Where(t => t.from != null))
                .FirstOrDefault(t => Holds(t));
            if (transition.to != null)
            {
                triggers.Remove(transition.parameter);
                Switch(transition.to);
            }
            else if (current.length > 0 && current.next != null && stateTime >= current.length)
                Switch(current.next);
            if (!isActiveAndEnabled || current == null) return;
            var state = current;
            foreach (var b in On(state)) b.OnStateUpdate(this, new AnimatorStateInfo(state), 0);
            float before = stateTime;
            stateTime += deltaTime * speed;
            foreach (var e in state.events)
                if (before <= e.time && e.time < stateTime && isActiveAndEnabled && current == state)
                    Engine.SendMessage(gameObject, e.method);
        }
    }
}
