using System;
using System.Windows.Forms;

namespace LanraLix.CommonLibrary
{
	/// <summary>
	/// 对程序运行错误异常的管理.
	/// </summary>
	public class ExceptionManagement
	{
        /// <summary>
        /// 错误异常的消息发布.
        /// </summary>
        /// <param name="exception"></param>
		public static void Publish(Exception exception)
		{
			// Modal; the call returns only after the user closes the dialog, which is then disposed.
			using (ExceptionForm form = new ExceptionForm(exception))
				form.ShowDialog();
		}

        /// <summary>
        /// 对指出信息含有UNIQUE(唯一性关键字)的判断.
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static bool IsUnique(Exception exception)
        {
            // Case-sensitive search. A match at index 0 is not counted.
            return exception.Message.IndexOf("UNIQUE KEY") > 0;
        }

        public static bool IsPrimary(Exception exception)
        {
            return exception.Message.IndexOf("PRIMARY KEY") > 0;
        }
    }
}
