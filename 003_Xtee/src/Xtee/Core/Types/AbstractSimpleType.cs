/*
 * Generic base for simple typed values that holds the value, an annotation and optional
 * restrictions for subclasses to check in Validate. The value bounds start from T's static
 * MaxValue and MinValue fields, found by reflection. Length, pattern and digit limits start as
 * null, meaning unset.
 */
using System;
using System.Reflection;

namespace Xtee.Core.Types
{
	/// <summary>
	/// Klass määrab ära X-tee lihtsad muutujad, mida kasutada koodiga
	/// </summary>
	[Serializable]
	public abstract class AbstractSimpleType<T>
	{
		protected string _annotation;
	    protected T VaiksemKui;
	    protected T VaiksemVordneKui;
	    protected T SuuremKui;
	    protected T SuuremVordneKui;
		protected T _value;
		

		#region Protected Class Properties
        protected Type Type;
        protected string Pattern = null;
        protected int? Komakohti = null;
        protected int? PikkusVordne = null;
        protected int? PikkusVaiksemVordneKui = null;
        protected int? PikkusSuuremVõrdneKui = null;
        protected int? KohtadeArvVõrdne = null;
		#endregion

		#region Protected Instance Constructors
        /// <summary>
        /// Neither the constructor nor the Value setter calls Validate, so a subclass has to invoke
        /// it where checking is needed.
        /// </summary>
        protected AbstractSimpleType(T value)
        {
            Type = typeof(T);

            // For int, MaxValue and MinValue exist, so VaiksemKui and VaiksemVordneKui start at
            // int.MaxValue and SuuremKui and SuuremVordneKui at int.MinValue. For a type without
            // these fields, such as string, they stay default(T).
            FieldInfo max = Type.GetField("MaxValue");
            FieldInfo min = Type.GetField("MinValue");

            if (max != null)
            {
                VaiksemKui = (T)max.GetValue(Type);
                VaiksemVordneKui = (T)max.GetValue(Type);
            }
            if (min != null)
            {
                SuuremKui = (T)min.GetValue(Type);
                SuuremVordneKui = (T)min.GetValue(Type);
            }

            _value = value;
        }
		#endregion

		#region Protected Class Methods

		/// <summary>
		/// Valideerimise meetod
		/// </summary>
		protected abstract void Validate();
		#endregion
		
		#region Public Instance Properties
		/// <summary>
		/// Muutuja väärtus
		/// </summary>
		public virtual T Value
		{
			get { return _value; }
            set { _value = value; }
		}

		/// <summary>
		/// Annoteerivate tekstide atribuut
		/// </summary>
		public virtual string Annotation
		{
			// The property is read-only; only subclasses can set it, through _annotation.
			get { return _annotation; }
		}
		#endregion
	}
}
