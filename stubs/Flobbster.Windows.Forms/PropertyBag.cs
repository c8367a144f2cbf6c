// Stand-in for the Flobbster.Windows.Forms property bag library, which no package registry serves.
// Only what the program calls: a bag of PropertySpecs that a PropertyGrid shows as properties, asking
// the bag's GetValue and SetValue events for the values.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

namespace Flobbster.Windows.Forms
{
	/// <summary>
	/// Lets a PropertyGrid show and edit a bag of named specs as if they were its properties: each
	/// descriptor reads a value by raising GetValue, with the spec's default as the starting value,
	/// and writes a value by raising SetValue.
	/// </summary>
	public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

	/// <summary>
	/// One entry of a bag: its name, type, category, description and default value, and
	/// optionally the grid's editor and converter for it.
	/// </summary>
	public class PropertySpec
	{
		private string name;
		private Type type;
		private string category;
		private string description;
		private object defaultValue;
		private Type editorType;
		private Type converterType;

		public PropertySpec(string name, Type type, string category, string description, object defaultValue)
		{
			this.name = name;
			this.type = type;
			this.category = category;
			this.description = description;
			this.defaultValue = defaultValue;
		}

		public PropertySpec(string name, Type type, string category, string description, object defaultValue,
			Type editor, Type typeConverter) : this(name, type, category, description, defaultValue)
		{
			editorType = editor;
			converterType = typeConverter;
		}

		public string Name { get { return name; } }
		internal Type Type { get { return type; } }
		internal string Category { get { return category; } }
		internal string Description { get { return description; } }
		internal object DefaultValue { get { return defaultValue; } }
		internal Type EditorType { get { return editorType; } }
		internal Type ConverterType { get { return converterType; } }
	}

	public class PropertySpecEventArgs : EventArgs
	{
		private PropertySpec property;
		private object value;

		public PropertySpecEventArgs(PropertySpec property, object value)
		{
			this.property = property;
			this.value = value;
		}

		public PropertySpec Property { get { return property; } }

		public object Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}

	/// <summary>
	/// The specs of a bag, in the order they were added.
	/// </summary>
	public class PropertySpecCollection : IEnumerable
	{
		private ArrayList specs = new ArrayList();

		public int Add(PropertySpec value)
		{
			return specs.Add(value);
		}

		public void Clear()
		{
			specs.Clear();
		}

		public bool Contains(string name)
		{
			return IndexOf(name) >= 0;
		}

		public void Remove(string name)
		{
			int index = IndexOf(name);
			if (index >= 0)
				specs.RemoveAt(index);
		}

		private int IndexOf(string name)
		{
			for (int i = 0; i < specs.Count; i++)
				if (((PropertySpec)specs[i]).Name == name)
					return i;
			return -1;
		}

		public IEnumerator GetEnumerator()
		{
			return specs.GetEnumerator();
		}
	}

	/// <summary>
	/// A PropertyGrid sees the bag's specs as the bag's properties (ICustomTypeDescriptor).
	/// </summary>
	public class PropertyBag : ICustomTypeDescriptor
	{
		private PropertySpecCollection properties = new PropertySpecCollection();

		public event PropertySpecEventHandler GetValue;
		public event PropertySpecEventHandler SetValue;

		public PropertySpecCollection Properties
		{
			get { return properties; }
		}

		internal object ReadValue(PropertySpec spec)
		{
			PropertySpecEventArgs e = new PropertySpecEventArgs(spec, spec.DefaultValue);
			if (GetValue != null)
				GetValue(this, e);
			return e.Value;
		}

		internal void WriteValue(PropertySpec spec, object value)
		{
			if (SetValue != null)
				SetValue(this, new PropertySpecEventArgs(spec, value));
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			ArrayList list = new ArrayList();
			foreach (PropertySpec spec in properties)
				list.Add(new PropertySpecDescriptor(spec, this));
			return new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(new Attribute[0]);
		}

		public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
		public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
		public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
		public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
		public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
		public PropertyDescriptor GetDefaultProperty() { return null; }
		public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
		public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
		public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
		public object GetPropertyOwner(PropertyDescriptor pd) { return this; }

		private class PropertySpecDescriptor : PropertyDescriptor
		{
			private PropertySpec spec;
			private PropertyBag bag;

			public PropertySpecDescriptor(PropertySpec spec, PropertyBag bag)
				: base(spec.Name, Attributes(spec))
			{
				this.spec = spec;
				this.bag = bag;
			}

			private static Attribute[] Attributes(PropertySpec spec)
			{
				ArrayList attrs = new ArrayList();
				attrs.Add(new CategoryAttribute(spec.Category));
				attrs.Add(new DescriptionAttribute(spec.Description));
				if (spec.EditorType != null)
					attrs.Add(new EditorAttribute(spec.EditorType, typeof(UITypeEditor)));
				if (spec.ConverterType != null)
					attrs.Add(new TypeConverterAttribute(spec.ConverterType));
				return (Attribute[])attrs.ToArray(typeof(Attribute));
			}

			public override Type ComponentType { get { return bag.GetType(); } }
			public override bool IsReadOnly { get { return false; } }
			public override Type PropertyType { get { return spec.Type; } }
			/// <summary>
			/// In this stub a property can never be reset and never counts as changed from its
			/// default, so the grid shows no value in bold. The library instead compares the
			/// current value with a non-null default for both of these, and resets a property by
			/// writing that default back.
			/// </summary>
			public override bool CanResetValue(object component) { return false; }
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) { return false; }

			// With several bags in one grid, the grid hands each bag in as the component.
			private PropertyBag Of(object component)
			{
				return component as PropertyBag ?? bag;
			}

			public override object GetValue(object component)
			{
				return Of(component).ReadValue(spec);
			}

			public override void SetValue(object component, object value)
			{
				Of(component).WriteValue(spec, value);
				OnValueChanged(component, EventArgs.Empty);
			}
		}
	}
}
