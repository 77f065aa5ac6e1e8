using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>Outlet issues reported by the employees, their states and photos.</summary>
    public class IssuedBL
    {
        /// <summary>
        /// The state table is joined twice: s gives the state of the issue, and rs gives the
        /// reviewer's status (statusid) as StatusName. ObjectId repeats IssueId. The LEFT JOINs
        /// keep a report even when its outlet, employee or state row is missing.
        /// </summary>
        private const string select = @"SELECT i.*, i.IssueId AS ObjectId, o.ShopName, e.EmployeeName, s.StateName, rs.StateName AS StatusName
            FROM Issued i LEFT JOIN Outlet o ON o.ShopId = i.ShopId LEFT JOIN Employee e ON e.EmployeeId = i.EmployeeId
            LEFT JOIN IssueState s ON s.IssueId = i.IssueId LEFT JOIN IssueState rs ON rs.IssueId = i.statusid ";

        /// <summary>
        /// A blank date gives null, which switches its filter off. Any other value goes through
        /// DateKey, because it is compared with date(i.ReportDate) as text.
        /// </summary>
        private static string Date(string value)
        {
            return CodeHelper.Blank(value) == null ? null : CodeHelper.DateKey(value);
        }

        public Issued GetbyId(long id)
        {
            return SqlHelper.First<Issued>(select + "WHERE i.Id = @p0", id);
        }

        /// <summary>The states of an issue (IssueId 1 to 4, StateName).</summary>
        public List<Issued> getState()
        {
            return SqlHelper.Query<Issued>("SELECT IssueId, IssueId AS ObjectId, StateName FROM IssueState ORDER BY IssueId");
        }

        /// <summary>The reports the user sees (userName null: all; an admin or PM: his account; others: theirs and those under them)
        /// between the dates, of an outlet, an issue (Id: its reports) and a state; each null argument is no filter.</summary>
        public List<Issued> getIssued(string Id, int? ShopId, string FromDate, string ToDate, string userName)
        {
            return getList(userName, Id, ShopId, null, FromDate, ToDate, null);
        }

        /// <summary>As getIssued, also by product and state (IssuedId).</summary>
        public List<Issued> getList(string userName, string id, int? shopId, string Product, string from, string to, int? IssuedId)
        {
            // @p4 is the user name that both the scope CTE and its condition use. @p0 matches a
            // report's own Id or its ParentID, so an id also brings the reports under it.
            return SqlHelper.Query<Issued>(EmployeeBL.ScopeCte("NULL", "@p4") + select + @"
                WHERE (@p0 IS NULL OR i.Id = @p0 OR i.ParentID = @p0) AND (@p1 IS NULL OR i.ShopId = @p1)
                  AND (@p2 IS NULL OR date(i.ReportDate) >= @p2) AND (@p3 IS NULL OR date(i.ReportDate) <= @p3)
                  AND (@p5 IS NULL OR i.Product = @p5) AND (@p6 IS NULL OR i.IssueId = @p6)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p4") + @"
                ORDER BY i.ReportDate DESC, i.Id DESC", CodeHelper.Blank(id), shopId, Date(from), Date(to), CodeHelper.Blank(userName),
                CodeHelper.Blank(Product), IssuedId);
        }

        /// <summary>The issue tree of an employee: his reports and those of the employees under him (Id, ParentID).</summary>
        public List<Issued> getTree(Employee user)
        {
            // A null user gets an empty list, because passing a null user name on to getIssued
            // would list every report.
            return user == null ? new List<Issued>() : getIssued(null, null, null, null, user.UserName);
        }

        /// <summary>The photos of the reports of an outlet, an employee and a state between the dates.</summary>
        public List<Issued> getImages(string userName, int? ShopId, int? EmployeeId, int? issuedId, string FromDate, string ToDate)
        {
            return SqlHelper.Query<Issued>(@"SELECT m.ShopId, m.EmployeeId, m.ReportDate, m.IssueId, m.ImagePath FROM IssuedImage m
                WHERE (@p0 IS NULL OR m.ShopId = @p0) AND (@p1 IS NULL OR m.EmployeeId = @p1) AND (@p2 IS NULL OR m.IssueId = @p2)
                  AND (@p3 IS NULL OR date(m.ReportDate) >= @p3) AND (@p4 IS NULL OR date(m.ReportDate) <= @p4)
                ORDER BY m.Id", ShopId, EmployeeId, issuedId, Date(FromDate), Date(ToDate));
        }

        /// <summary>Sets the reviewer's status and note of the reports of an outlet, employee, day and state.</summary>
        public int StatusUpdate(Issued item)
        {
            // This updates every report of that outlet, employee, calendar day and state, not one
            // row. date() drops the time on both sides.
            return SqlHelper.Execute(@"UPDATE Issued SET statusid = @p0, Note = @p1
                WHERE ShopId = @p2 AND EmployeeId = @p3 AND date(ReportDate) = date(@p4) AND IssueId = @p5",
                item.statusid, item.Note, item.ShopId, item.EmployeeId, item.ReportDate, item.IssueId);
        }

        /// <summary>Removes the reports (and their photos) of an outlet, employee, day and state.</summary>
        public int Del(Issued item)
        {
            // The photos are deleted first, with the same four keys as the reports, so none is
            // left pointing at a removed report.
            return SqlHelper.Execute(@"DELETE FROM IssuedImage WHERE ShopId = @p0 AND EmployeeId = @p1 AND date(ReportDate) = date(@p2) AND IssueId = @p3;
                DELETE FROM Issued WHERE ShopId = @p0 AND EmployeeId = @p1 AND date(ReportDate) = date(@p2) AND IssueId = @p3",
                item.ShopId, item.EmployeeId, item.ReportDate, item.IssueId);
        }
    }
}
