using System;
using System.Reflection;
using LanraLix.CommonLibrary.Algorithms;

namespace LanraLix.CommonLibrary
{
    /// <summary>
    /// Single instance object. It must have empty constructor.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SingleInstance<T> where T : class
    {
        /// <summary>
        /// Guards the creation of both the default and the registered instance.
        /// </summary>
        private static object mLockObj = new object();
        private static T mDefaultInstance = null;
        private static T mRegisteredInstance = null;

        /// <summary>
        /// Explicit initialize the instance. Otherwise the instance will be created when its need.
        /// </summary>
        public static void Load()
        {
            // Reading Instance forces creation, or throws if T has no public parameterless
            // constructor.
            T t = Instance;
        }

        private static bool HasEmptyConstructor()
        {
            ConstructorInfo[] ctors = typeof(T).GetConstructors(BindingFlags.Instance | BindingFlags.Public);
            foreach (ConstructorInfo ci in ctors)
            {
                if (ci.GetParameters().Length == 0)
                    return true;
            }
            return false;
        }

        public static T Instance
        {
            get
            {
                //performance, if instance created, simply return.
                if (mDefaultInstance != null)
                    return mDefaultInstance;

                // The default instance is checked first, so once it exists it is returned even
                // when an instance has been registered.
                if (mRegisteredInstance != null)
                    return mRegisteredInstance;
                
                lock (mLockObj)
                {
                    // Checked again under the lock so that two threads racing past the first check
                    // create only one default instance.
                    if (mDefaultInstance != null)
                        return mDefaultInstance;

                    // Only public instance constructors count; without a parameterless one, the
                    // getter throws ArgumentException.
                    if (HasEmptyConstructor())
                    {
                        mDefaultInstance = Activator.CreateInstance<T>();
                        return mDefaultInstance;
                    }
                }
                throw new ArgumentException("Invalid Constructor");
            }
        }

		public static T DefaultInstance
		{
			get
			{
				return mDefaultInstance;
			}
		}

    	public static T RegisteredInstance
		{
			get
			{
				return mRegisteredInstance;
			}
		}
        public static bool HasRegisteredInstance
        {
            get
            {
                return mRegisteredInstance != null;
            }
        }
        public static bool HasDefaultInstance
        {
            get
            {
                return mDefaultInstance != null;
            }
        }
        /// <summary>
        /// Method for register a single instance once.
        /// It will not allow to create two different instances.
        /// </summary>
        /// <param name="createInstance">Function for create the instance.</param>
        /// <returns>created instance.</returns>
        public static T RegisterInstanceOnce(Algorithms.Func<T> createInstance)
        {
            // The first successful registration wins; later calls return it without invoking
            // createInstance. If createInstance throws, nothing is stored.
            lock (mLockObj)
            {
                if (mRegisteredInstance != null)
                    return mRegisteredInstance;
                mRegisteredInstance = createInstance();
                return mRegisteredInstance;
            }
        }
    }
}
