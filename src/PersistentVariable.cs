/// <summary>
/// Wraps one value saved under a key in the SaveManager singleton. The first read loads it, falling
/// back to the default, and caches it. Every write updates the cache and saves at once.
/// </summary>
public class PersistentVariable<T>
{
    bool _init;
    T _value;
    string _key;
    T _defaultValue;

    public PersistentVariable(string key, T defaultValue)
    {
        _init = false;
        _key = key;
        _defaultValue = defaultValue;
    }

    public T Value
    {
        get
        {
            if (!_init)
            {
                _value = Singleton<SaveManager>.Instance.Get(_key, _defaultValue);
                _init = true;
            }
            return _value;
        }
        set
        {
            _value = value;
            Singleton<SaveManager>.Instance.Set(_key, _value);
        }
    }
}
