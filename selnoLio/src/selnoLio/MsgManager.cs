/*
 * Static message bus keyed by enum value, with a separate handler table for messages carrying zero
 * to four arguments. Register appends a delegate to the list for its message value, and EmitMsg
 * calls every delegate in that list in registration order. Handlers are stored as plain Delegate,
 * so each emit casts them back to the callback type built from its own type arguments and skips
 * any that do not match. Registering the same handler twice makes it run twice per emit, and
 * emitting a value with no handlers does nothing.
 */
using selnoLio;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace selnoLio
{
    internal class MsgManager
    {
        /// <summary>
        /// A distinct enum for each argument count means a message value can only be registered and
        /// emitted with its own number of arguments.
        /// </summary>
        private static Dictionary<MSG_TYPE0, List<Delegate>> s_msgHandler0 = new Dictionary<MSG_TYPE0, List<Delegate>>();
        private static Dictionary<MSG_TYPE1, List<Delegate>> s_msgHandler1 = new Dictionary<MSG_TYPE1, List<Delegate>>();
        private static Dictionary<MSG_TYPE2, List<Delegate>> s_msgHandler2 = new Dictionary<MSG_TYPE2, List<Delegate>>();
        private static Dictionary<MSG_TYPE3, List<Delegate>> s_msgHandler3 = new Dictionary<MSG_TYPE3, List<Delegate>>();
        private static Dictionary<MSG_TYPE4, List<Delegate>> s_msgHandler4 = new Dictionary<MSG_TYPE4, List<Delegate>>();

        /// <summary>
        ///  注册一个无参数消息
        /// </summary>
        public static void Register(MSG_TYPE0 type, Callback handle)
        {
            // The first registration for a value creates its list; later ones append to it.
            if (s_msgHandler0.ContainsKey(type))
            {
                s_msgHandler0[type].Add(handle);
            }
            else
            {
                List<Delegate> list = new List<Delegate>();
                list.Add(handle);
                s_msgHandler0[type] = list;
            }
        }

        /// <summary>
        /// 注册一个带1个参数的消息
        /// </summary>
        public static void Register<T>(MSG_TYPE1 type, Callback<T> handle)
        {
            // T is fixed at registration, so the handler fires only for emits whose T is exactly
            // the same type.
            if (s_msgHandler1.ContainsKey(type))
            {
                s_msgHandler1[type].Add(handle);
            }
            else
            {
                List<Delegate> list = new List<Delegate>();
                list.Add(handle);
                s_msgHandler1[type] = list;
            }
        }

        /// <summary>
        /// 注册一个带有2个参数的消息
        /// </summary>
        public static void Register<T, U>(MSG_TYPE2 type, Callback<T, U> handle)
        {
            if (s_msgHandler2.ContainsKey(type))
            {
                s_msgHandler2[type].Add(handle);
            }
            else
            {
                List<Delegate> list = new List<Delegate>();
                list.Add(handle);
                s_msgHandler2[type] = list;
            }
        }

        /// <summary>
        /// 注册一个有3个参数的消息
        /// </summary>
        public static void Register<T, U, V>(MSG_TYPE3 type, Callback<T, U, V> handle)
        {
            if (s_msgHandler3.ContainsKey(type))
            {
                s_msgHandler3[type].Add(handle);
            }
            else
            {
                List<Delegate> list = new List<Delegate>();
                list.Add(handle);
                s_msgHandler3[type] = list;
            }
        }

        public static void Register<T, U, V, W>(MSG_TYPE4 type, Callback<T, U, V, W> handle)
        {
            if (s_msgHandler4.ContainsKey(type))
            {
                s_msgHandler4[type].Add(handle);
            }
            else
            {
                List<Delegate> list = new List<Delegate>();
                list.Add(handle);
                s_msgHandler4[type] = list;
            }
        }

        public static void EmitMsg(MSG_TYPE0 type)
        {
            List<Delegate> list;
            if (s_msgHandler0.TryGetValue(type, out list))
            {
                // A handler must not register for the same message value while this loop runs,
                // since adding to a list during foreach throws.
                foreach (Delegate handle in list)
                {
                    Callback call = handle as Callback;
                    if (null == call)
                    {
                        continue;
                    }
                    call();
                }
            }
        }

        public static void EmitMsg<T>(MSG_TYPE1 type, T t)
        {
            List<Delegate> list;
            if (s_msgHandler1.TryGetValue(type, out list))
            {
                foreach (Delegate handle in list)
                {
                    // The as-cast needs an exact type match. After Register<int>(m, h), EmitMsg(m,
                    // 5) infers int and calls h, while EmitMsg(m, 5L) infers long and skips h
                    // without any error.
                    Callback<T> callback = handle as Callback<T>;
                    if (null == callback)
                    {
                        continue;
                    }
                    callback(t);
                }
            }
        }

        public static void EmitMsg<T, U>(MSG_TYPE2 type, T t, U u)
        {
            List<Delegate> list;
            if (s_msgHandler2.TryGetValue(type, out list))
            {
                foreach (Delegate handle in list)
                {
                    // Both type arguments must match the registration exactly and in order; a
                    // handler registered as <int, string> is skipped by an emit inferred as
                    // <string, int>.
                    Callback<T, U> callback = handle as Callback<T, U>;
                    if (null == callback)
                    {
                        continue;
                    }
                    callback(t, u);
                }
            }
        }

        public static void EmitMsg<T, U, V>(MSG_TYPE3 type, T t, U u, V v)
        {
            List<Delegate> list;
            if (s_msgHandler3.TryGetValue(type, out list))
            {
                foreach (Delegate handle in list)
                {
                    Callback<T, U, V> callback = handle as Callback<T, U, V>;
                    if (null == callback)
                    {
                        continue;
                    }
                    callback(t, u, v);
                }
            }

        }

        public static void EmitMsg<T, U, V, W>(MSG_TYPE4 type, T t, U u, V v, W w)
        {
            List<Delegate> list;
            if (s_msgHandler4.TryGetValue(type, out list))
            {
                foreach (Delegate handle in list)
                {
                    Callback<T, U, V, W> callback = handle as Callback<T, U, V, W>;
                    if (null == callback)
                    {
                        continue;
                    }
                    callback(t, u, v, w);
                }
            }
        }
    }
}
