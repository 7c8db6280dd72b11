using System;
using System.Runtime.Serialization;


namespace Assets.Scripts.Game_States.Game_Play.Model.Memory.Base
{

    /// <summary>
    /// The attribute and the protected constructor below are both needed for serialization; without
    /// the attribute, serializing fails even though the constructor exists.
    /// </summary>
    [Serializable()]
    public class VariableInStorageException : System.Exception
    {
        public VariableInStorageException() : base() { }
        public VariableInStorageException(string message) : base(message) { }
        /// <summary>
        /// Wraps the causing error as InnerException so its stack trace is kept.
        /// </summary>
        public VariableInStorageException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client. 
        protected VariableInStorageException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { }
    }

    /// <summary>
    /// Separate type so a caller can catch this case apart from the one above.
    /// </summary>
    [Serializable()]
    public class VariableNotInStorageException : System.Exception
    {
        public VariableNotInStorageException() : base() { }
        public VariableNotInStorageException(string message) : base(message) { }
        public VariableNotInStorageException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client. 
        protected VariableNotInStorageException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { }
    }

}
