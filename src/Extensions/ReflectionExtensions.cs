/*
 * One helper copies matching public property values from one object onto another. The other reads
 * all public property values into a dictionary keyed by name, which TemplateRenderer uses.
 */
using FluentValidation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZalvoNia.Extensions {
    public static class ReflectionExtensions {
        /// <summary>
        /// Copies the properties to.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="destination">Destination.</param>
        public static void CopyPropertiesTo(this object source, object destination) {

            if (source == null || destination == null)
                throw new Exception("Source or/and Destination Objects are null");

            // Iterate the Properties of the source instance and  
            // populate their destination counterparts  
            var sourceProperties = source.GetType().GetProperties();
            var destinationProperties = destination.GetType();

            // A property is copied only when the source can be read and the destination has a
            // same-named property with a public, non-static setter whose type accepts the source
            // type. Anything else is skipped silently. For example, a string can fill an object
            // property, but an int? never fills an int.
            foreach (var srcProp in sourceProperties) {
                if (!srcProp.CanRead) {
                    continue;
                }

                var targetProperty = destinationProperties.GetProperty(srcProp.Name);

                // Unmatched Property
                if (targetProperty == null) {
                    continue;
                }

                if (!targetProperty.CanWrite) {
                    continue;
                }

                // Has non-public Set method
                if (targetProperty.GetSetMethod(true) != null && !targetProperty.GetSetMethod(true).IsPublic) {
                    continue;
                }

                // Static Attributes
                if ((targetProperty.GetSetMethod().Attributes & MethodAttributes.Static) != 0) {
                    continue;
                }
                
                if (!targetProperty.PropertyType.IsAssignableFrom(srcProp.PropertyType)) {
                    continue;
                }

                // Values are assigned as they are, so reference-type properties end up shared
                // between source and destination.
                targetProperty.SetValue(destination, srcProp.GetValue(source, null), null);
            }
        }

        public static Dictionary<string, object> GetProperties(this object value) {
            // Every public getter is called, so one throwing getter makes the whole call throw;
            // value must be non-null.
            return value.GetType().GetProperties().ToDictionary(pi => pi.Name, pi => pi.GetValue(value));
        }
    }
}
