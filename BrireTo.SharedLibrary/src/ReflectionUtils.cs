/*
 * Creates instances of types found in assemblies through reflection and lists the types in an
 * assembly that implement a given interface; Sys uses it to discover and instantiate modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BrireTo.SharedLibrary
{
    public static class ReflectionUtils
    {
        public static AbstractTypeObject CreateObj<AbstractTypeObject>(Assembly asm, string classname) where AbstractTypeObject : class
        {
            if (asm == null)
                return null; 

            // A null assembly yields null, and a class name not found in the assembly gives a null
            // type, which CreateObject also turns into null.
            Type type = asm.GetType(classname);
            return CreateObject<AbstractTypeObject>(type);
        }

        public static AbstractTypeObject CreateObj<AbstractTypeObject>(Assembly asm, string classname, object[] ctorParams) where AbstractTypeObject : class
        {
            if (asm == null)            
                return null;
            
            Type type = asm.GetType(classname);
            return CreateObject<AbstractTypeObject>(type, ctorParams);
        }

        /// <summary>
        /// Создает объект заданного типа. Нужен дефолтный конструктор
        /// </summary>
        /// <typeparam name="TypeObject"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        public static TypeObject CreateObject<TypeObject>(Type type)
                 where TypeObject : class
        {
            if (type == null)           
                return null;
            
            ConstructorInfo[] ctors = type.GetConstructors();
            // Only public constructors are considered, since GetConstructors without binding flags
            // returns those; the first parameterless one found is invoked.
            for (int i = 0; i < ctors.Length; ++i)
            {
                ParameterInfo[] paramsInfo = ctors[i].GetParameters();
                if (paramsInfo.Length == 0)
                {
                    return (TypeObject)ctors[i].Invoke(new object[] { });
                }
            }

            // Unlike the overload that takes arguments, a type without a public parameterless
            // constructor raises an exception here instead of returning null.
            throw new Exception(string.Format("ReflectionUtils.TypeObject CreateObject<TypeObject> ( Type type ): класс '{0}' генерируемого объекта не содержитконструктора без параметров.\n", type.Name));
        }

        public static TypeObject CreateObject<TypeObject>(Type type, object[] ctorParams)
                 where TypeObject : class
        {
            if (type == null)
                return null;

            ConstructorInfo[] ctors = type.GetConstructors();
            for (int i = 0; i < ctors.Length; i++)
            {
                ParameterInfo[] paramsInfo = ctors[i].GetParameters();
                // Constructors are matched by parameter count only, not by parameter types; the
                // first one reflection returns with a matching count is invoked, and no match
                // returns null.
                if (paramsInfo.Length == ctorParams.Length)
                {
                    return (TypeObject)ctors[i].Invoke(ctorParams);
                }
            }

            return null;
        }

        /// <summary>
        /// Возвращает все дочерние типы
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="baseType"></param>
        /// <returns></returns>
        public static IEnumerable<Type> GetAllDerivedTypesOf(Assembly assembly, Type baseType)
        {
            // Selection uses GetInterface with baseType's simple name, so it finds types
            // implementing any interface of that name, whatever its namespace.
            return assembly.GetTypes().Where(t => t.GetInterface(baseType.Name) != null);
        }

    }
}
