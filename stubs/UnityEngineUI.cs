// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems),
// which can't be had here. Widgets keep their state; a person's input comes through the example's
// commands. Events keep runtime listeners and persistent ones (target, method name, argument), which
// the example sets as the editor would and which follow a clone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase : IEngineClone {
		class Persistent { public Object target; public string method; public object arg; public bool hasArg; }
		List<Persistent> persistent = new List<Persistent>();

		/// <summary>A listener set in the editor: calls target's public method, with arg or the event's value.</summary>
		public void AddPersistentListener(Object target, string method) {
			persistent.Add(new Persistent { target = target, method = method });
		}

		public void AddPersistentListener(Object target, string method, object arg) {
			persistent.Add(new Persistent { target = target, method = method, arg = arg, hasArg = true });
		}

		protected void InvokePersistent(object[] value) {
			foreach (Persistent p in persistent.ToArray()) {
				if (!p.target) continue;
				object[] args = p.hasArg ? new[] { p.arg } : value;
				MethodInfo m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
					.FirstOrDefault(x => x.Name == p.method && x.GetParameters().Length == args.Length)
					?? p.target.GetType().GetMethod(p.method, Type.EmptyTypes);
				if (m.GetParameters().Length == 0) args = new object[0];
				Engine.Guard(() => m.Invoke(p.target, args));
			}
		}

		object IEngineClone.CloneWith(Func<object, object> remap) {
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
			copy.persistent = persistent.Select(p => new Persistent { target = (Object)remap(p.target), method = p.method, arg = p.arg, hasArg = p.hasArg }).ToList();
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase {
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() {
			InvokePersistent(new object[0]);
			foreach (UnityAction a in listeners.ToArray()) Engine.Guard(() => a());
		}
	}

	public class UnityEvent<T0> : UnityEventBase {
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) {
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> a in listeners.ToArray()) Engine.Guard(() => a(arg0));
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
		public int resizeTextMaxSize;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Selectable : Behaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		public UnityEvent onClick = new UnityEvent();
	}

	public class ToggleGroup : Behaviour { }

	public class Toggle : Selectable {
		public ToggleGroup group;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		bool on;

		/// <summary>Setting it calls no listener; in a group, turning one on turns the others off.</summary>
		public bool isOn {
			get { return on; }
			set {
				on = value;
				if (value && group)
					foreach (GameObject go in Engine.objects)
						foreach (Toggle t in go.components.OfType<Toggle>())
							if (t != this && t.group == group) t.on = false;
			}
		}
	}

	public class InputField : Selectable {
		public string text = "";
		public UnityEvent<string> onValueChanged = new UnityEvent<string>();
		public UnityEvent<string> onEndEdit = new UnityEvent<string>();
	}

	public class GridLayoutGroup : Behaviour {
		public int constraintCount;
	}
}

namespace UnityEngine.EventSystems {
	public class BaseEventData { }

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	public class EventTrigger : MonoBehaviour {
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry : IEngineClone {
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();

			object IEngineClone.CloneWith(Func<object, object> remap) {
				return new Entry { eventID = eventID, callback = (TriggerEvent)remap(callback) };
			}
		}

		public List<Entry> triggers = new List<Entry>();

		/// <summary>What the pointer does to this object: every entry of that kind runs.</summary>
		public void Raise(EventTriggerType type) {
			foreach (Entry e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(new BaseEventData());
		}
	}
}
