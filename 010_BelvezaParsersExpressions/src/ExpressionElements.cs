/*
 * Defines the node types of a parsed expression tree, and an attribute that marks methods as
 * functions the parser can call. Every node keeps the source text it came from, a value and a list
 * of child elements. Subclasses add the operator text, the function name with its parameters and
 * any exception, or the field name. The numeric node exposes its value as a decimal.
 */
using System;

using log4net;

namespace Belveza.Parsers.Expressions { 
	/// <summary>
	/// Base element that all expression elements inherit from.
	/// </summary>
	public class ExpressionElement {
		protected string m_baseExpression = null;
		protected object m_value = null;
		protected ExpressionElementCollection m_childElements = new ExpressionElementCollection();

		public ExpressionElementCollection ChildElements {
			get { return m_childElements; }
		}

		public string BaseExpression {
			get { return m_baseExpression; }
			set { m_baseExpression = value; }
		}

        public virtual object Value {
			get { return m_value; }
			set { m_value = value; }
		}

		/// <summary>
		/// Falls back to the type's full name when no source text has been recorded.
		/// </summary>
		public override string ToString() {
			string s = base.ToString();
			if (!string.IsNullOrEmpty(m_baseExpression)) {
				s = m_baseExpression;
			}

			return s;
		}
	}

	/// <summary>
	/// ExpressionElement that represents a single numeric value
	/// </summary>
	public class ExpressionNumericElement : ExpressionElement {
		private string m_stringValue = "";
		
		public string StringValue {
			get { return m_stringValue; }
			set { m_stringValue = value; }
		}

        /// <summary>
        /// This hides the base Value rather than overriding it, so code holding an
        /// ExpressionElement reference gets the boxed object. Reading before any value is set
        /// throws NullReferenceException, and a value stored through the base property as anything
        /// other than a boxed decimal, such as an int, throws InvalidCastException.
        /// </summary>
        public new decimal Value
		{
			get { return (decimal)m_value; }
			set { m_value = value; }
		}
	}

	/// <summary>
	/// ExpressionElement that represents a single operator
	/// </summary>
	public class ExpressionOperatorElement : ExpressionElement {
		private string m_operator = "";

		public string Operator {
			get { return m_operator; }
			set { m_operator = value; }
		}
	}
	
	/// <summary>
	/// ExpressionElement that represents a function
	/// </summary>
	public class ExpressionFunctionElement : ExpressionElement {
		
		private string m_functionName = "";
		private Exception m_exception = null;
		/// <summary>
		/// Parameters is a list separate from ChildElements; both start empty and, having no
		/// setter, cannot be replaced from outside the class.
		/// </summary>
		private ExpressionElementCollection m_parameters = new ExpressionElementCollection();

		public string FunctionName {
			get { return m_functionName; }
			set { m_functionName = value; }
		}

		public Exception Exception {
			get { return m_exception; }
			set { m_exception = value; }
		}

		public ExpressionElementCollection Parameters {
			get { return m_parameters; }
		}
	}

	/// <summary>
	/// ExpressionElement that represents a field
	/// </summary>
	public class ExpressionFieldElement : ExpressionElement {
		private string m_fieldName = string.Empty;

		public string FieldName {
			get { return m_fieldName; }
			set { m_fieldName = value; }
		}
	}

    // Attribute class
    //
    // Used to give useful information about our functions like FunctionName and FunctionGroup
    // FunctionGroup will be used to determine which methods to add to the accesible list of
    // methods the parser can use.  Others will be ignored.
    [AttributeUsage(AttributeTargets.Method, Inherited = false )]
    public class ExpressionFunctionAttribute : System.Attribute {
        private string m_functionName = string.Empty;
        private string m_functionGroup = string.Empty;

        /// <summary>
        /// The attribute applies to methods only and is not inherited by overrides; both values can
        /// still be changed later through the property setters.
        /// </summary>
        public ExpressionFunctionAttribute(string functionName, string functionGroup) {
            m_functionName = functionName;
            m_functionGroup = functionGroup;
        }
 
        public string FunctionName {
            get { return m_functionName; }
            set { m_functionName = value; }
        }

        public string FunctionGroup {
            get { return m_functionGroup; }
            set { m_functionGroup = value; }
        }
 
    }


}
