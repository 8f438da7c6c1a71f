using System;
namespace LanraLix.CommonLibrary
{
	/// <summary>
	/// ComboItem 的摘要说明。
	/// ComboItem 用于ComboBox控件
	/// 对于ID型的数据，使用每个属性
	/// 用于描述一个项目的类
	/// </summary>
	public class ComboItem
	{
        /// <summary>
        /// ID
        /// </summary>
        private long id;
        /// <summary>
        /// Value
        /// </summary>
        private string itemValue;
        /// <summary>
        /// Object
        /// </summary>
        private object itemObject;
        /// <summary>
        /// Name
        /// </summary>
        private string name;

		/// <summary>
		/// ID
		/// </summary>
		public long ID
		{
			set{ id = value;}
			get{ return id;}
		}
        /// <summary>
        /// Value
        /// </summary>
		public string Value
		{
			set{ itemValue = value;}
			get{ return itemValue;}
		}
				
		/// <summary>
		/// Object
		/// </summary>
		public object Object
		{
			set{ itemObject = value;}
			get{ return itemObject;}
		}
        /// <summary>
        /// Name
        /// </summary>
		public string Name
		{
			set{ name = value;}
			get{ return name;}
		}

		/// <summary>
		/// Each constructor sets only one of ID, Value or Object; the other two keep 0 or null.
		/// </summary>
		public ComboItem(long newId, string name) 
		{
			ID = newId;
			Name = name;
		}

		/// <summary>
		/// A literal such as 5 binds to the long overload, while a null first argument binds here.
		/// </summary>
		public ComboItem(string newValue, string name)
		{
			Value = newValue;
			Name = name;
		}

		public ComboItem(object newObject, string name) 
		{
			Object = newObject;
			Name = name;
		}
		/// <summary>
		/// The ComboBox shows this text; ID, Value and Object stay hidden.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
