using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class ShopCheckingBL
    {
        /// <summary>The active shop-checking files; each null argument is no filter. Latest month first.</summary>
        public List<ShopCheckingInfo> getDynamic(int? Id, int? AccountId, int? Month, int? Year)
        {
            return SqlHelper.Query<ShopCheckingInfo>(@"SELECT * FROM ShopChecking WHERE Active = 1
                  AND (@p0 IS NULL OR Id = @p0) AND (@p1 IS NULL OR AccountId = @p1) AND (@p2 IS NULL OR Month = @p2) AND (@p3 IS NULL OR Year = @p3)
                ORDER BY Year DESC, Month DESC, Id DESC", Id, AccountId, Month, Year);
        }

        /// <summary>Sets a file's Active (0 removes it from the list).</summary>
        public int Active(int id, int active)
        {
            return SqlHelper.Execute("UPDATE ShopChecking SET Active = @p1 WHERE Id = @p0", id, active);
        }

        /// <summary>Adds the file when its Id is 0 or less, otherwise updates it; returns its Id.</summary>
        public int Save(ShopCheckingInfo s)
        {
            if (s.Id <= 0)
                return (int)SqlHelper.Insert(@"INSERT INTO ShopChecking (AccountId, AccountName, FileName, FilePath, FileType, Month, Year, Active, CreatedDate)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                    s.AccountId, s.AccountName, s.FileName, s.FilePath, s.FileType, s.Month, s.Year, s.Active, DateTime.Now);
            SqlHelper.Execute(@"UPDATE ShopChecking SET AccountId = @p1, AccountName = @p2, FileName = @p3, FilePath = @p4, FileType = @p5,
                    Month = @p6, Year = @p7, Active = @p8 WHERE Id = @p0",
                s.Id, s.AccountId, s.AccountName, s.FileName, s.FilePath, s.FileType, s.Month, s.Year, s.Active);
            return s.Id;
        }
    }
}
