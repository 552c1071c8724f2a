// Stand-in for the Android Native plugin's SA_Singleton<T>: one lazily made instance per manager type.
public abstract class SA_Singleton<T> where T : SA_Singleton<T>, new()
{
    static T instance;

    public static T Instance { get { return instance ?? (instance = new T()); } }

    protected static void DropInstance() { instance = null; }
}
