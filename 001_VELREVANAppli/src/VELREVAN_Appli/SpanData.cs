/*
 * Represents one calendar month, identified by year and month, with totals of a count, a price and
 * a text. It is built either from an id, year and month or from a DataRow passed to BaseData. The
 * month bounds are computed from Year and Month on each read.
 */
using System;

#pragma warning disable 1591

namespace VELREVAN_Appli
{
    public class SpanData : BaseData
    {
        public int Year  { get; set; }  // 年
        public int Month { get; set; }  // 月
        public int Week  { get; set; }  // 週

        public string Span
        {
            // Both parts are padded to at least two digits, so Year 5 and Month 3 give "05年03月".
            get { return string.Format("{0:D2}年{1:D2}月", this.Year, this.Month); }
        }
        public DateTime StartDate
        {
            get { return new DateTime(this.Year, this.Month, 1); }
        }
        public DateTime EndDate
        {
            get
            {
                // Returns the start of the next month minus one millisecond, which is the last
                // instant of this month. A Month outside 1–12 makes StartDate throw.
                return this.StartDate.AddMonths(1).AddMilliseconds(-1);
            }
        }

        public int    TotalNumber { get; set; }
        public decimal TotalPrice { get; set; }
        public string Text        { get; set; } = string.Empty;

        public int SearchID  { get; set; }
        /// <summary>
        /// Week and the totals stay at their defaults here.
        /// </summary>
        public SpanData(int id, int year, int month)
        {
            this.SearchID = id;
            this.Year     = year;
            this.Month    = month;
        }

        public SpanData(System.Data.DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Equality and hashing are both left to BaseData, which keeps the two consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0} : [{1:#,0}]({2:c})", this.Span, this.TotalNumber, this.TotalPrice);
        }
    }
}
