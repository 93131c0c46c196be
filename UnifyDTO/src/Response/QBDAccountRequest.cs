/*
 * Carries an account name, currency and type, all left null by the empty constructor.
 */
using System;

namespace UnifyDTO.Response
{
    public class QBDAccountRequest
    {
        public String AccountName { get; set; }
        public String Currency { get; set; }
        public String Type { get; set; }

        public QBDAccountRequest()
        {
        }
    }
}
