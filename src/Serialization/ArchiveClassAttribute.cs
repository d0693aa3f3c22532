using System;

namespace Serialization
{
    /// <summary>
    /// Names the class tag ReadObject compares with the name stored in the archive.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class ArchiveClassAttribute : Attribute
    {
        private string className;
        
        public string ClassName
        {
            get 
            {
                return className;
            }
            
            private set
            {
                className = value;
            }
        }

        /// <param name="className">FullName of the type. Can be referenced outside of this assembly.</param>
        public ArchiveClassAttribute(string className)
        {
            ClassName = className;
        }
    }
}
