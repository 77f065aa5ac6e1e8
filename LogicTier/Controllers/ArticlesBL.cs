using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>Notices, news, events and forum posts.</summary>
    public class ArticlesBL
    {
        /// <summary>Articles, latest post first; each null argument is no filter (the dates bound DatePost, as date texts).</summary>
        public static List<Articles> GetList(int? id, string type, string fromDate = null, string toDate = null)
        {
            return SqlHelper.Query<Articles>(@"SELECT * FROM Articles
                WHERE (@p0 IS NULL OR Id = @p0) AND (@p1 IS NULL OR ArticleType = @p1)
                  AND (@p2 IS NULL OR date(DatePost) >= @p2) AND (@p3 IS NULL OR date(DatePost) <= @p3)
                ORDER BY DatePost DESC, Id DESC", id, CodeHelper.Blank(type),
                CodeHelper.Blank(fromDate) == null ? null : CodeHelper.DateKey(fromDate), CodeHelper.Blank(toDate) == null ? null : CodeHelper.DateKey(toDate));
        }

        /// <summary>Adds an article (Id ≤ 0) or updates one, a null field keeping the stored value; returns its id (0: none updated).</summary>
        public static int? Save(Articles a)
        {
            if (a.Id <= 0)
                return (int)SqlHelper.Insert(@"INSERT INTO Articles (ArticleName, ArticleType, ArticleContent, DatePost, Position, Region, StatusId,
                        StatusName, FilePath, ImagePath, EmployeeId, CreateDate)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                    a.ArticleName, a.ArticleType, a.ArticleContent, a.DatePost, a.Position, a.Region, a.StatusId,
                    a.StatusName, a.FilePath, a.ImagePath, a.EmployeeId, DateTime.Now);
            int n = SqlHelper.Execute(@"UPDATE Articles SET ArticleName = COALESCE(@p1, ArticleName), ArticleType = COALESCE(@p2, ArticleType),
                    ArticleContent = COALESCE(@p3, ArticleContent), DatePost = COALESCE(@p4, DatePost), Position = COALESCE(@p5, Position),
                    Region = COALESCE(@p6, Region), StatusId = COALESCE(@p7, StatusId), StatusName = COALESCE(@p8, StatusName),
                    FilePath = COALESCE(@p9, FilePath), ImagePath = COALESCE(@p10, ImagePath)
                WHERE Id = @p0", a.Id, a.ArticleName, a.ArticleType, a.ArticleContent, a.DatePost, a.Position, a.Region, a.StatusId,
                a.StatusName, a.FilePath, a.ImagePath);
            return n > 0 ? a.Id : 0;
        }

        public static int? Delete(int id)
        {
            return SqlHelper.Execute("DELETE FROM Articles WHERE Id = @p0", id);
        }
    }
}
