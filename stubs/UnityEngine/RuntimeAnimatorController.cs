// Engine stand-in for UnityEngine.RuntimeAnimatorController: an animator controller asset whose state machine is
// data, filled from a JSON file of its fields by Resources.Load<RuntimeAnimatorController>(path).
using System;
using System.Collections.Generic;

#pragma warning disable CS0649 // the data classes' fields are filled from JSON

namespace UnityEngine
{
    /// <summary>
    /// There are no asset files here, so the controller's parameters, layers, states and transitions are data, e.g.
    /// {"parameters":[{"name":"fireAnimationSpeed","type":"Float","value":1}],
    ///  "layers":[{"name":"ChestLayer","weight":1,"defaultState":"trooperAim",
    ///   "states":[{"name":"trooperAim"},{"name":"trooperFire","length":0.5,"speedParameter":"fireAnimationSpeed"}],
    ///   "transitions":[{"from":"trooperAim","to":"trooperFire","conditions":[{"parameter":"Fire","mode":"If"}]},
    ///                  {"from":"trooperFire","to":"trooperAim","hasExitTime":true,"exitTime":1,"duration":0.1}]}]}.
    /// A transition with no "from" leaves any state (but not into the state it is in); condition modes are If, IfNot,
    /// Greater, Less, Equals, NotEqual; a state's "behaviours" names StateMachineBehaviour classes; its clip's "events"
    /// ({"time":seconds,"functionName":...}) are sent as messages to the animator's object when the clip passes them, on
    /// each pass when the clip loops ("loop":true). A controller with no file has no layers, and an animator with it
    /// stays in no state.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        [SerializeField] internal List<AnimatorParameterData> parameters = new List<AnimatorParameterData>();
        [SerializeField] internal List<AnimatorLayerData> layers = new List<AnimatorLayerData>();
    }

    /// <summary>A parameter the controller declares, with its default value; type is Float, Int, Bool or Trigger.</summary>
    [Serializable]
    internal sealed class AnimatorParameterData
    {
        public string name;
        public string type = "Float";
        public float value;
    }

    [Serializable]
    internal sealed class AnimatorLayerData
    {
        public string name = "Base Layer";
        public float weight;
        public string defaultState;
        public List<AnimatorStateData> states = new List<AnimatorStateData>();
        public List<AnimatorTransitionData> transitions = new List<AnimatorTransitionData>();
    }

    /// <summary>A state: its clip's length in seconds, its speed, times an optional float parameter.</summary>
    [Serializable]
    internal sealed class AnimatorStateData
    {
        public string name;
        public float length = 1f;
        public float speed = 1f;
        public string speedParameter;
        public bool loop;
        public List<string> behaviours = new List<string>();
        public List<AnimationEventData> events = new List<AnimationEventData>();
    }

    /// <summary>An animation event of a state's clip: the message sent, and when in the clip, in seconds.</summary>
    [Serializable]
    internal sealed class AnimationEventData
    {
        public float time;
        public string functionName;
    }

    /// <summary>A transition: from a state (none: any state), when its conditions hold and, with an exit time, once
    /// the state's normalized time reaches it; it blends for duration seconds.</summary>
    [Serializable]
    internal sealed class AnimatorTransitionData
    {
        public string from;
        public string to;
        public bool hasExitTime;
        public float exitTime = 1f;
        public float duration;
        public List<AnimatorConditionData> conditions = new List<AnimatorConditionData>();
    }

    [Serializable]
    internal sealed class AnimatorConditionData
    {
        public string parameter;
        public string mode = "If";
        public float threshold;
    }
}
