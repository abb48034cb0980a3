// Stand-in for the TypeReferences package (TypeReferences): a serializable reference to a type,
// kept as the type's name, and the attribute that limits which types the inspector offers.
using System;
using UnityEngine;

namespace TypeReferences
{
    [Serializable]
    public class TypeReference
    {
        [SerializeField] private string typeName = "";
        private Type type;

        public TypeReference()
        {
        }

        public TypeReference(Type type)
        {
            Type = type;
        }

        public TypeReference(string typeName)
        {
            this.typeName = typeName ?? "";
        }

        public Type Type
        {
            get
            {
                if (type == null && !string.IsNullOrEmpty(typeName))
                {
                    type = Serializer.FindType(typeName);
                }
                return type;
            }
            set
            {
                type = value;
                typeName = value?.FullName ?? "";
            }
        }

        public static implicit operator Type(TypeReference reference) => reference?.Type;

        public override string ToString() => typeName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class InheritsAttribute : PropertyAttribute
    {
        public InheritsAttribute(Type baseType)
        {
            BaseType = baseType;
        }

        public Type BaseType { get; }
        public bool IncludeBaseType { get; set; }
    }
}
