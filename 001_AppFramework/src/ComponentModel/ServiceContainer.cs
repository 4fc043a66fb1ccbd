/*
 * Keeps a registry that maps each requested type to how its instance is produced: an
 * implementation type built by reflection, a factory delegate, or a given object. GetInstance
 * looks up the entry and, for singletons, caches the built object back into that same entry.
 * Building by implementation type resolves each constructor parameter through GetInstance again,
 * so every parameter type must itself be registered. All public calls take one lock, and the
 * nested private calls run under it because Monitor locks are re-entrant. Disposal removes every
 * entry and disposes any cached instance that is IDisposable.
 */
namespace AppFramework.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public class ServiceContainer : DisposableObject, IServiceContainer
    {
        /// <summary>
        /// Keyed by the requested type, so registering the same type again either replaces the
        /// entry or is refused, depending on overwrite. Values are reference objects, so writing
        /// Instance on a looked-up entry updates the stored registration.
        /// </summary>
        private readonly Dictionary<Type, RegisterInfo> _regDict = new Dictionary<Type, RegisterInfo>();
        /// <summary>
        /// Guards _regDict in every public member; the private helpers assume it is already held.
        /// </summary>
        private readonly object _lockObj = new object();

        public ServiceContainer() { }

        protected override void OnDisposeManagedResource()
        {
            // Disposes cached instances, including objects passed to Register<T>(object), before
            // the base dispose runs.
            RemoveAll(dispose: true);

            base.OnDisposeManagedResource();
        }

        /// <summary>
        /// Only records the implementation type; nothing is built until GetInstance, so constructor
        /// problems surface there.
        /// </summary>
        public void Register<T, TImple>(LifeTime lifeTime, bool overwrite = false) where TImple : T
        {
            Type t = typeof(T);

            lock (_lockObj)
            {
                if (!overwrite && _regDict.ContainsKey(t))
                    throw new ServiceContainerException($"Already registerd type. ({t.Name})");

                _regDict[t] = new RegisterInfo
                {
                    MakeFrom = MakeFrom.ImplType,
                    LifeTime = lifeTime,
                    ImplType = typeof(TImple)
                };

            } // lock (_lockObj) 
        }

        public void Register<T>(LifeTime lifeTime, Func<T> func, bool overwrite = false)
        {
            if (func == null)
                throw new ArgumentException("Value cannot be null.", nameof(func));

            Type t = typeof(T);

            lock (_lockObj)
            {
                if (!overwrite && _regDict.ContainsKey(t))
                    throw new ServiceContainerException($"Already registerd type. ({t.Name})");

                // The wrapper returns object, so a value-type T is boxed. The factory runs at
                // resolve time: once for Singleton, or on every call for Transient.
                _regDict[t] = new RegisterInfo
                {
                    MakeFrom = MakeFrom.CreateFunc,
                    LifeTime = lifeTime,
                    CreateFunc = () => func.Invoke()
                };

            } // lock (_lockObj) 
        }

        /// <summary>
        /// The object is stored as a Singleton and handed back unchanged on each resolve.
        /// </summary>
        public void Register<T>(object obj, bool overwrite = false)
        {
            if (obj == null)
                throw new ArgumentException("Value cannot be null.", nameof(obj));

            Type t = typeof(T);

            // Checked at run time because obj is typed object; for example, registering a string
            // under IDisposable throws here.
            if (!t.IsAssignableFrom(obj.GetType()))
                throw new ArgumentException($"Object type is not assignable. ({obj.GetType().Name} -> {t.Name})", nameof(obj));

            lock (_lockObj)
            {
                if (!overwrite && _regDict.ContainsKey(t))
                    throw new ServiceContainerException($"Already registerd type. ({t.Name})");

                _regDict[t] = new RegisterInfo
                {
                    MakeFrom = MakeFrom.Instance,
                    LifeTime = LifeTime.Singleton,
                    Instance = obj
                };

            } // lock (_lockObj) 
        }

        public bool Remove<T>(bool dispose = true)
        {
            lock (_lockObj)
            {
                if (!_regDict.TryGetValue(typeof(T), out RegisterInfo regInfo))
                    return false;

                // Only a cached Instance is disposed. Transient registrations hold none, so the
                // objects they handed out are left to the caller.
                if (dispose)
                {
                    if (regInfo.Instance is IDisposable disposable)
                        disposable.Dispose();
                }

                _regDict.Remove(typeof(T));
                return true;

            } // lock (_lockObj) 
        }

        public void RemoveAll(bool dispose = true)
        {
            lock (_lockObj)
            {
                if (dispose)
                {
                    foreach (RegisterInfo regInfo in _regDict.Values)
                    {
                        if (regInfo.Instance is IDisposable disposable)
                            disposable.Dispose();
                    }
                }

                _regDict.Clear();
            }
        }

        public bool Contains<T>()
        {
            lock (_lockObj)
                return _regDict.ContainsKey(typeof(T));
        }

        public T GetInstance<T>()
        {
            lock (_lockObj)
                return (T)GetInstance(typeof(T));
        }

        public bool TryGetInstance<T>(out T instance)
        {
            lock (_lockObj)
            {
                // Contains<T> takes the same lock again; because the lock is re-entrant, this does
                // not block.
                if (!Contains<T>())
                {
                    instance = default;
                    return false;
                }

                // This can still throw if building the instance fails, since only the presence of
                // the type was checked.
                instance = (T)GetInstance(typeof(T));
                return true;
            }
        }

        /// <summary>
        /// Builds a new object even if T is registered; only its constructor parameters come from
        /// the registry.
        /// </summary>
        public T CreateInstance<T, TImple>() where TImple : T
        {
            lock (_lockObj)
                return (T)CreateInstance(typeof(T), typeof(TImple));
        }

        public T CreateInstance<T>()
        {
            lock (_lockObj)
                return (T)CreateInstance(typeof(T), typeof(T));
        }

        public T CreateInstance<T>(Type implType)
        {
            lock (_lockObj)
                return (T)CreateInstance(typeof(T), implType);
        }

        /// <summary>
        /// Example: with IA registered as Singleton from A, the first call builds A and stores it
        /// in the entry, and later calls return that same object.
        /// </summary>
        private object GetInstance(Type type)
        {
            if (!_regDict.TryGetValue(type, out RegisterInfo regInfo))
                throw new ServiceContainerException($"Not found type. ({type.Name})");

            if (regInfo.MakeFrom == MakeFrom.ImplType)
            {
                if (regInfo.LifeTime == LifeTime.Transient)
                {
                    return CreateInstance(type, regInfo.ImplType);
                }
                else if (regInfo.LifeTime == LifeTime.Singleton)
                {
                    if (regInfo.Instance == null)
                        regInfo.Instance = CreateInstance(type, regInfo.ImplType);

                    return regInfo.Instance;
                }
                else
                {
                    throw new ServiceContainerException($"Unexpected error.");
                }
            }
            else if (regInfo.MakeFrom == MakeFrom.CreateFunc)
            {
                if (regInfo.LifeTime == LifeTime.Transient)
                {
                    // The null-conditional keeps a missing delegate from throwing
                    // NullReferenceException; a missing delegate and a null result both end in the
                    // same ServiceContainerException.
                    object obj = regInfo.CreateFunc?.Invoke();
                    if (obj == null)
                        throw new ServiceContainerException($"The instanse creation function returned null.");

                    return obj;
                }
                else if (regInfo.LifeTime == LifeTime.Singleton)
                {
                    if (regInfo.Instance == null)
                    {
                        object obj = regInfo.CreateFunc?.Invoke();
                        if (obj == null)
                            throw new ServiceContainerException($"The instanse creation function returned null.");

                        regInfo.Instance = obj;
                    }

                    return regInfo.Instance;
                }
                else
                {
                    throw new ServiceContainerException($"Unexpected error.");
                }
            }
            else if (regInfo.MakeFrom == MakeFrom.Instance)
            {
                if (regInfo.Instance == null)
                    throw new ServiceContainerException($"Instance value cannot be null.");

                return regInfo.Instance;
            }

            // Any source other than the three handled ones ends here.
            throw new ServiceContainerException($"Unexpected error.");
        }

        private object CreateInstance(Type type, Type implType)
        {
            if (type == null)
                throw new ArgumentNullException(paramName: nameof(type), message: "Value cannot be null.");

            if (implType == null)
                throw new ArgumentNullException(paramName: nameof(implType), message: "Value cannot be null.");

            // IsAssignableFrom also covers interfaces and an implType equal to type, which
            // CreateInstance<T>() relies on.
            if (!implType.IsSubclassOf(type) && !type.IsAssignableFrom(implType))
                throw new ServiceContainerException($"Implementation type is not subclass of T. ({implType.Name})");

            // 생성자 중에서 첫 번째 개체를 얻는다.
            ConstructorInfo[] ctorArr = implType.GetConstructors();
            if (ctorArr.Length == 0)
                throw new ServiceContainerException($"Not found public constractor. ({implType.Name})");

            // Uses the first element that GetConstructors returns; other public constructors are
            // not considered.
            ConstructorInfo ctor = ctorArr[0];

            // 생성자가 요구하는 매개변수 정보 얻기 (Parameter Injection)
            ParameterInfo[] paramArr = ctor.GetParameters();

            // 매개변수 개수만큼 배열 생성 
            object[] objArr = new object[paramArr.Length];

            // 매개변수 형식의 객체 생성 (Object Injection)
            for (int index = 0; index < paramArr.Length; index++)
            {
                ParameterInfo param = paramArr[index];
                if (param.IsOut)
                    throw new ServiceContainerException($@"""{param.Name}"" is output parameter. ({implType.Name})");

                // Each parameter is resolved with its registered lifetime, so a Singleton
                // dependency is shared. An unregistered parameter type throws "Not found type".
                objArr[index] = GetInstance(param.ParameterType);
            }

            // 객체 생성 
            return ctor.Invoke(objArr);
        }

        /// <summary>
        /// Unknown is the enum default, so an entry whose source was never set falls through to the
        /// final throw in GetInstance.
        /// </summary>
        private enum MakeFrom
        {
            Unknown,
            ImplType,
            CreateFunc,
            Instance
        }

        /// <summary>
        /// One mutable record per registered type. Which of ImplType, CreateFunc or Instance is
        /// meaningful depends on MakeFrom, and Instance also caches built singletons.
        /// </summary>
        private class RegisterInfo
        {
            public MakeFrom MakeFrom { get; set; }
            public LifeTime LifeTime { get; set; }

            // ImplType
            public Type ImplType { get; set; }

            // CreateFunc
            public Func<object> CreateFunc { get; set; }

            // Instance
            public object Instance { get; set; }
        }
    }
}
