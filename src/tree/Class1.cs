/*
 * Groups plain value types that hold only strings. oentree describes a node with id, text, iconCls
 * and state, plus one attributes record (url and depth) and one children record. orderdetail holds
 * fourteen string fields of an order. None of the types does anything beyond storing what is set:
 * every property wraps its own private field and accepts any value, including null.
 */
using System.Data.SQLite;
using Newtonsoft.Json;

namespace IxlaDex.tree
{
   internal class Class1
    {
       /// <summary>
       /// children is a single struct field, and children has no children member of its own, so a
       /// node holds at most one child and nesting stops at two levels.
       /// </summary>
       public  struct oentree 
        {
            /// <summary>
            /// A default oentree has every string null, including those in its nested records,
            /// because struct defaults zero all fields.
            /// </summary>
            private string _id;
           /// <summary>
           /// attributes and children are public fields rather than properties, so
           /// node.attributes.url = "x" writes into the node itself. If they were properties, that
           /// assignment on a struct value would not compile.
           /// </summary>
           public attributes attributes;
           public children children;
           public string id
           {
               set { _id = value; }
               get { return _id; }
           }
           private string _text;
           public string text
           {
               set { _text = value; }
               get { return _text; }
           }
           private string _iconCls;
           public string iconCls
           {
               set { _iconCls = value; }
               get { return _iconCls; }
           }
           private string _state;
           public string state 
           {
               set { _state = value; }
               get { return _state; }
           }

        }
       /// <summary>
       /// The field named attributes in oentree and in children shares this type's name, and C#
       /// resolves each use by context.
       /// </summary>
       public struct attributes 
       {
           private string _url;
           public string url
           {
               set { _url = value; }
               get { return _url; }
           }
           private string _depth;
           public string depth
           {
               set { _depth = value; }
               get { return _depth; } 
           }
       }
       /// <summary>
       /// Copying an oentree copies this struct along with it, so changes made through a copy never
       /// reach the original node.
       /// </summary>
       public struct children 
       {
           private string _id;
           public attributes attributes;
           public string id
           {
               set { _id = value; }
               get { return _id; }
           }
           private string _text;
           public string text
           {
               set { _text = value; }
               get { return _text; }
           }
           private string _iconCls;
           public string iconCls
           {
               set { _iconCls = value; }
               get { return _iconCls; }
           }
           private string _state;
           public string state
           {
               set { _state = value; }
               get { return _state; }
           }
       }
        /// <summary>
        /// Dates, amounts and counts are all kept as strings. Nothing here parses or checks them,
        /// so any format rules rest with the code that fills the struct.
        /// </summary>
        public struct orderdetail 
        {
            private string _CFTUin;
            public string CFTUin
            {
                set { _CFTUin = value; }
                get { return _CFTUin; }
            }
            private string _CancelDeadline;
            public string CancelDeadline
            {
                set { _CancelDeadline = value; }
                get { return _CancelDeadline; }
            }
            private string _CheckInDate;
            public string CheckInDate
            {
                set { _CheckInDate = value; }
                get { return _CheckInDate; }
            }
            private string _CheckOutDate;
            public string CheckOutDate
            {
                set { _CheckOutDate = value; }
                get { return _CheckOutDate; }
            }
            private string _CityID;
            public string CityID
            {
                set { _CityID = value; }
                get { return _CityID; }
            }
            private string _CurrencyCode;
            public string CurrencyCode
            {
                set { _CurrencyCode = value; }
                get { return _CurrencyCode; }
            }
            private string _HotelID;
            public string HotelID
            {
                set { _HotelID = value; }
                get { return _HotelID; }
            }
            private string _HotelName;
            public string HotelName
            {
                set { _HotelName = value; }
                get { return _HotelName; }
            }
            private string _ListID;
            public string ListID
            {
                set { _ListID = value; }
                get { return _ListID; }
            }
            private string _PayAmt;
            public string PayAmt
            {
                set { _PayAmt = value; }
                get { return _PayAmt; }
            }
            private string _PayType;
            public string PayType
            {
                set { _PayType = value; }
                get { return _PayType; }
            }
            private string _RommsCnt;
            public string RommsCnt {
                set { _RommsCnt = value; }
                get { return _RommsCnt; }
            }
            private string _SPTransID;
            public string SPTransID
            {
                set { _SPTransID = value; }
                get { return _SPTransID; }
            }
            private string _State;
            public string State 
            {
                set { _State = value; }
                get { return _State; }
            }
        }

    }
}
