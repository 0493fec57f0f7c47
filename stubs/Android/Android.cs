// Stand-in for Mono.Android and the AndroidX packages (no Android workload runs here): only the
// members that the app calls. It plays the device's screen as text: after each value that LiveData
// hands to its observers, the launched activity's screen is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Java.Lang
{
    public class Object
    {
        public Class Class => new Class { SimpleName = GetType().Name };
    }

    public class Class
    {
        public string SimpleName;
    }

    public class Boolean : Object
    {
        private readonly bool value;

        public Boolean(bool value)
        {
            this.value = value;
        }

        public bool BooleanValue() => value;
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Graphics
{
    public struct Color
    {
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        internal View content;

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void SetContentView(int layoutResID) => content = LayoutInflater.From(this).Inflate(layoutResID, null, false);

        public T FindViewById<T>(int id) where T : View, new() => content.FindViewById<T>(id);
    }

    /// <summary>
    /// The host's part: launches an activity on the main thread and prints its screen.
    /// </summary>
    public static class AndroidHost
    {
        internal static readonly object mainThread = new object();
        internal static readonly List<string> toasts = new List<string>();
        public static Activity activity;
        public static string screen = "";
        public static int handOvers; // values handed to observers so far

        public static void Start(Activity launched)
        {
            lock (mainThread)
            {
                activity = launched;
                launched.OnCreate(null);
            }
        }

        internal static void Print()
        {
            handOvers++;
            if (activity?.content == null)
            {
                return;
            }
            screen = string.Join("\n", activity.content.Texts().Concat(toasts.Select(toast => "Toast: " + toast)));
            toasts.Clear();
            Console.WriteLine("---- screen\n" + screen);
        }
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible,
        Gone
    }

    public class View : Java.Lang.Object
    {
        private readonly Dictionary<int, View> views = new Dictionary<int, View>();
        public Context Context;
        public ViewStates Visibility = ViewStates.Visible;

        // Layouts are not parsed: a view makes and keeps its children as they are looked up.
        public T FindViewById<T>(int id) where T : View, new()
        {
            if (!views.TryGetValue(id, out View view))
            {
                views[id] = view = new T { Context = Context };
            }
            return (T)view;
        }

        internal IEnumerable<string> Texts() => Visibility == ViewStates.Visible ? Shown() : Enumerable.Empty<string>();

        internal virtual IEnumerable<string> Shown() => views.Values.SelectMany(view => view.Texts());
    }

    public class ViewGroup : View
    {
    }

    public class LayoutInflater
    {
        private Context context;

        public static LayoutInflater From(Context context) => new LayoutInflater { context = context };

        /// <summary>
        /// The resource, root and attach flag are ignored here, and every layout gives an empty
        /// View, unlike Android, which builds the layout's view tree.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => new View { Context = context };
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public string Text;

        internal override IEnumerable<string> Shown() => new[] { Text };
    }

    public class ProgressBar : View
    {
        internal override IEnumerable<string> Shown() => new[] { "(loading)" };
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        private string text;

        /// <summary>
        /// The duration is ignored, and the text only appears under the next printed screen, unlike
        /// Android, which shows it on the device for a short or long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => AndroidHost.toasts.Add(text);
    }
}

namespace AndroidX.Lifecycle
{
    public class ViewModel : Java.Lang.Object
    {
    }

    public interface IObserver
    {
        void OnChanged(Java.Lang.Object value);
    }

    public class MutableLiveData : Java.Lang.Object
    {
        private readonly List<IObserver> observers = new List<IObserver>();
        public Java.Lang.Object Value;

        public MutableLiveData(Java.Lang.Object value)
        {
            Value = value;
        }

        /// <summary>
        /// The observer is only registered. Unlike AndroidX, the held value is not delivered to it,
        /// and the owner's lifecycle is ignored.
        /// </summary>
        public void Observe(Java.Lang.Object owner, IObserver observer)
        {
            lock (AndroidHost.mainThread)
            {
                observers.Add(observer);
            }
        }

        // As the main thread does, the observers get one value at a time; then the screen is drawn.
        public void PostValue(Java.Lang.Object value)
        {
            // Unlike AndroidX, which queues the value to the main thread and may dispatch only the
            // last of several quick posts, observers are called at once on the posting thread, so
            // every value arrives.
            lock (AndroidHost.mainThread)
            {
                Value = value;
                foreach (IObserver observer in observers)
                {
                    observer.OnChanged(value);
                }
                AndroidHost.Print();
            }
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        private Adapter adapter;
        private List<View> rows = new List<View>();

        public void SetAdapter(Adapter adapter)
        {
            this.adapter = adapter;
            adapter.recyclerView = this;
        }

        public Adapter GetAdapter() => adapter;

        // A line a row, with the row's texts.
        internal override IEnumerable<string> Shown() => rows.Select(row => string.Join(" | ", row.Texts()));

        // Every row is made and bound anew: the stand-in recycles none.
        private void Bind()
        {
            rows = Enumerable.Range(0, adapter.ItemCount).Select(position =>
            {
                ViewHolder holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                adapter.OnBindViewHolder(holder, position);
                return holder.ItemView;
            }).ToList();
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView recyclerView;

            public abstract int ItemCount { get; }

            public virtual int GetItemViewType(int position) => 0;

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public void NotifyDataSetChanged() => recyclerView?.Bind();
        }

        public class ViewHolder : Java.Lang.Object
        {
            public View ItemView;

            public ViewHolder(View itemView)
            {
                ItemView = itemView;
            }
        }
    }
}
