using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class PriceActivityBL
    {
        /// <summary>The active documents, latest first; each null argument is no filter (year and month of ActivityDate).</summary>
        public List<PriceActivityInfo> getAdmin(int? id, int? year, int? month, int? dealerId)
        {
            return SqlHelper.Query<PriceActivityInfo>(@"SELECT * FROM PriceActivity
                WHERE Active = 1 AND (@p0 IS NULL OR Id = @p0)
                  AND (@p1 IS NULL OR CAST(strftime('%Y', ActivityDate) AS INTEGER) = @p1)
                  AND (@p2 IS NULL OR CAST(strftime('%m', ActivityDate) AS INTEGER) = @p2)
                  AND (@p3 IS NULL OR DealerId = @p3)
                ORDER BY ActivityDate DESC, Id DESC", id, year, month, dealerId);
        }

        /// <summary>Documents, latest first; each null argument is no filter. id: that document, active or not;
        /// otherwise only active ones. userName: the customer's ATL documents (those without brand and dealer).</summary>
        public List<PriceActivityInfo> getDynamic(int? id, int? year, int? month, string userName, int? brandId, int? dealerId)
        {
            return SqlHelper.Query<PriceActivityInfo>(@"SELECT * FROM PriceActivity
                WHERE (@p0 IS NOT NULL OR Active = 1) AND (@p0 IS NULL OR Id = @p0)
                  AND (@p1 IS NULL OR CAST(strftime('%Y', ActivityDate) AS INTEGER) = @p1)
                  AND (@p2 IS NULL OR CAST(strftime('%m', ActivityDate) AS INTEGER) = @p2)
                  AND (@p3 IS NULL OR (BrandId IS NULL AND DealerId IS NULL))
                  AND (@p4 IS NULL OR BrandId = @p4) AND (@p5 IS NULL OR DealerId = @p5)
                ORDER BY ActivityDate DESC, Id DESC", id, year, month, CodeHelper.Blank(userName), brandId, dealerId);
        }

        /// <summary>Sets a document's Active flag; returns the rows changed (0: no such document).</summary>
        public int? Active(int id, int active)
        {
            return SqlHelper.Execute("UPDATE PriceActivity SET Active = @p1 WHERE Id = @p0", id, active);
        }

        public int Delete(int id)
        {
            return SqlHelper.Execute("DELETE FROM PriceActivity WHERE Id = @p0", id);
        }

        /// <summary>Adds the document when Id &lt;= 0, otherwise updates it; returns its Id.</summary>
        public int Save(PriceActivityInfo info)
        {
            object brandId = info.BrandId == 0 ? null : info.BrandId, dealerId = info.DealerId == 0 ? null : info.DealerId;
            if (info.Id <= 0)
                return (int)SqlHelper.Insert(@"INSERT INTO PriceActivity (ActivityName, ActivityDate, FilePath, FileType, BrandId, BrandName,
                        DealerId, DealerName, Active, CreateDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                    info.ActivityName, info.ActivityDate, info.FilePath, info.FileType, brandId, info.BrandName,
                    dealerId, info.DealerName, info.Active, DateTime.Now);
            SqlHelper.Execute(@"UPDATE PriceActivity SET ActivityName = @p1, ActivityDate = @p2, FilePath = @p3, FileType = @p4,
                    BrandId = @p5, BrandName = @p6, DealerId = @p7, DealerName = @p8, Active = @p9 WHERE Id = @p0",
                info.Id, info.ActivityName, info.ActivityDate, info.FilePath, info.FileType, brandId, info.BrandName,
                dealerId, info.DealerName, info.Active);
            return info.Id;
        }

        /// <summary>The brands a document may name (BrandId, BrandName).</summary>
        public List<PriceActivityInfo> getBrand()
        {
            return SqlHelper.Query<PriceActivityInfo>("SELECT BrandId, BrandName FROM Brand ORDER BY BrandId");
        }
    }
}
