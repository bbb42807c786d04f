/*
 * Carries a begin date and an end date as two public strings, which the constructor stores as
 * given.
 */
using System;

namespace CalraNor.Views.Common.Beans
{
    public class DateBean
    {
        public String beginDate;
        public String endDate;

        public DateBean(string beginDate,string endDate)
        {
            this.beginDate = beginDate;
            this.endDate = endDate;
        }
    }
}
