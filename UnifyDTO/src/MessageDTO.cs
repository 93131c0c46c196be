/*
 * Returns a status, a message and a list of results, with Status false and Message empty until
 * set.
 */
using System.Collections;

namespace UnifyDTO
{
    public class MessageDTO
    {
        private bool status = false;
        private string message = "";
        /// <summary>
        /// Non-generic ArrayList, so items come back as object and need casts.
        /// </summary>
        private ArrayList dataList = new ArrayList();
        public bool Status
        {
            get { return this.status; }
            set { this.status = value; }
        }
        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }
        public string StatusCode { get; set; }
        public ArrayList DataList
        {
            get { return this.dataList; }
            set { this.dataList = value; }
        }
    }
}
