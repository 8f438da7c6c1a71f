/*
 * Describes commands that the client can show as buttons or menu entries. CommandItem holds the
 * shared caption, tooltip, images, creator and required right name, and two subclasses add what
 * reservation and management commands need. Both subclass constructors fill the shared fields and
 * put the one image they are given into both Image and BigImage. Neither constructor sets
 * IsModelessDialog, so it stays false.
 */
using System;
using System.Drawing;

namespace LanraLix.CommonLibrary
{
    public class CommandItem
    {
        public long Command;
        public string Caption;
        public string Tooltip;
        public Image Image;
        public Image BigImage;
        public ICreator Creator;
        /// <summary>
        /// Name of the right that gates the command. RightManagement.CheckRight grants a null or
        /// empty name outright, and otherwise compares only the part after the first '/'.
        /// </summary>
        public string RightName;
        public bool IsModelessDialog;
    }

    /// <summary>
    /// Reservation command that adds a button name, a category, the reservation states and type it
    /// applies to, and selection rules. ShowInOptions, ForDrillDown, AllowMultiple and StripItem
    /// are not set by the constructor, so they start at false or null until a caller assigns them.
    /// </summary>
    public class ReservationCommandItem : CommandItem
    {
        private string mButtonName;
        private string mCategory;
        private bool mShowInOptions;
        private bool mForDrillDown;
        private OACommonEnum.ReservationStates mStates;
        private OACommonEnum.DealObjects mReservationType;
        bool mMustSelect;
        private bool mAllowMultiple;
        private Object mStripItem;

        public string ButtonName
        {
            set { mButtonName = value; }
            get { return mButtonName; }
        }

        public string Category
        {
            set { mCategory = value; }
            get { return mCategory; }
        }

        public bool ShowInOptions
        {
            set { mShowInOptions = value; }
            get { return mShowInOptions; }
        }

        public bool ForDrillDown
        {
            set { mForDrillDown = value; }
            get { return mForDrillDown; }
        }


        /// <summary>
        /// 可以进行该操作的预约状态
        /// </summary>
        public OACommonEnum.ReservationStates States
        {
            set { mStates = value; }
            get { return mStates; }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public OACommonEnum.DealObjects ReservationType
        {
            set { mReservationType = value; }
            get { return mReservationType; }
        }

        public bool MustSelect
        {
            set { mMustSelect = value; }
            get { return mMustSelect; }
        }

        public bool AllowMultiple
        {
            set { mAllowMultiple = value; }
            get { return mAllowMultiple; }
        }

        /// <summary>
        /// Typed as object so any element can be attached; nothing in this class reads it.
        /// </summary>
        public object StripItem
        {
            set { mStripItem = value; }
            get { return mStripItem; }
        }

        public ReservationCommandItem(long command, string buttonName,
            string caption, string tooltip, Image image,
            string category, string rightName, ICreator creator,
            OACommonEnum.ReservationStates states,
            OACommonEnum.DealObjects reservationType)
        {
            this.Command = command;
            this.ButtonName = buttonName;
            this.Caption = caption;
            this.Tooltip = tooltip;
            this.Image = image;
            this.BigImage = image;
            this.Category = category;
            this.Creator = creator;
            this.RightName = rightName;

            // Every reservation command built here starts with MustSelect set, and it stays set
            // unless a caller sets it to false afterwards.
            this.MustSelect = true;
            this.States = states;
            this.ReservationType = reservationType;
        }
    }

    /// <summary>
    /// Management command whose only extra data is Place, the OACommonEnum.CommandPlace value
    /// passed to its constructor.
    /// </summary>
    public class ManagementCommandItem : CommandItem
    {
        public OACommonEnum.CommandPlace Place;

        public ManagementCommandItem(long command, 
            string caption, string tooltip, Image image, 
            string rightName, ICreator creator, OACommonEnum.CommandPlace place)
        {
            this.Command = command;
            this.Caption = caption;
            this.Tooltip = tooltip;
            this.Image = image;
            this.BigImage = image;

            this.RightName = rightName;
            this.Creator = creator;
            this.Place = place;
        }
    }
}
