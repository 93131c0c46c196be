/*
 * Holds an account's name, list id, currency and type with integer Status and Message; strings
 * start null, Status zero.
 */
using System;

namespace UnifyDTO.Response
{
    public class QBDAccountResponse
    {
        public String AccountName { get; set; }
        public String ListId { get; set; }
        public String Currency { get; set; }
        public Int32 Status { get; set; }
        public String Message { get; set; }
        public String Type { get; set; }

        public QBDAccountResponse()
        {
        }
    }
}
