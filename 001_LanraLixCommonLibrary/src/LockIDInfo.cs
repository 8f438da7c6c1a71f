using System;
namespace LanraLix.CommonLibrary
{
	/// <summary>
	/// LockIDInfo 的摘要说明。
	/// 由于再加载引体、预约的资料的时候
	/// 可能会加载已经被锁定的资料
	/// 这个值类用来帮助程序判别这种资料
	/// 以及这个资料被什么表锁定。
	/// 
	/// 当发送执行消息的时候，判断要执行的资料是否和这个
	/// 值类的值一致，如果一致则程序知道，资料已经被锁定
	/// 不能再被执行。
	/// 
	/// 使用:
	/// 加载粗体资料的时候，需要通过比较从资料库中加载出来
	/// 的值和划线删除的那个值。如果一致则这样的资料是需要
	/// 锁定的资料，将粗体设置为真，将划线设置为属性数据库
	/// 取出来的那个值。
	/// </summary>
	public class LockIDInfo
	{
        /// <summary>
        /// 需要锁定的资料的表名
        /// </summary>
        private OACommonEnum.InventoryType type;
        /// <summary>
        /// 需要锁定的资料的ID
        /// </summary>
        private long   lockID;
		/// <summary>
		/// 需要锁定的资料的表名
		/// </summary>
		public OACommonEnum.InventoryType Type
		{
			set{ type = value;}
			get{ return type;}
		}
        /// <summary>
        /// 需要锁定的资料的ID
        /// </summary>
		public long LockID
		{
			set{ lockID = value;}
			get{ return lockID;}
		}
		/// <summary>
		/// Type and LockID stay writable after construction, so a match found earlier can change
		/// later.
		/// </summary>
		public LockIDInfo(OACommonEnum.InventoryType type, long lockID)
		{
			Type = type;
			LockID = lockID;
		}

		/// <summary>
		/// 对比是否相同
		/// 当且仅当
		/// Type与lockID相同的情况下才能表示两个实例相同
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// A null argument or any object that is not a LockIDInfo returns false.
			if( obj is LockIDInfo)
			{
				LockIDInfo o = (LockIDInfo)obj;
				// Both the inventory type and the ID must agree; the same ID under another type is
				// a different record.
				return o.Type == Type && o.LockID == LockID;
			}
			else
				return false;
		}
	}
}
