using System;
using System.Collections.Generic;
using System.Data;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class ArticlesBL
    {
        /// <summary>Articles, latest post first: the one of id (null: any), of type (null: any),
        /// posted from fromDate to toDate (date texts such as "yyyy-MM-dd"; null: no bound).</summary>
        public static List<Articles> GetList(int? id, string type, string fromDate = null, string toDate = null)
        {
            string from = CodeHelper.Blank(fromDate) == null ? null : CodeHelper.DateKey(fromDate);
            string to = CodeHelper.Blank(toDate) == null ? null : CodeHelper.DateKey(toDate);
            return SqlHelper.Query<Articles>(@"SELECT * FROM Articles
                WHERE (@p0 IS NULL OR Id = @p0) AND (@p1 IS NULL OR ArticleType = @p1)
                  AND (@p2 IS NULL OR date(DatePost) >= @p2) AND (@p3 IS NULL OR date(DatePost) <= @p3)
                ORDER BY DatePost DESC, Id DESC", id, CodeHelper.Blank(type), from, to);
        }

        /// <summary>The shown (StatusId 1) article of id (of that type), or with a null id all the type's shown articles, latest post first.</summary>
        public static List<Articles> GetArticles(int? id, string type)
        {
            return GetList(id, type).FindAll(a => a.StatusId == 1);
        }

        /// <summary>Inserts an article (Id 0 or less) or updates the one of Id, where a null field keeps
        /// its value and "" clears it. Returns the article's id, 0 when no article has that Id.</summary>
        public static int? Save(Articles a)
        {
            if (a.Id <= 0)
                return (int)SqlHelper.Insert(@"INSERT INTO Articles (ArticleName, ArticleType, ArticleContent, DatePost, Position, Region,
                        StatusId, StatusName, ImagePath, FilePath)
                    VALUES (NULLIF(@p0, ''), NULLIF(@p1, ''), NULLIF(@p2, ''), @p3, NULLIF(@p4, ''), NULLIF(@p5, ''),
                        @p6, NULLIF(@p7, ''), NULLIF(@p8, ''), NULLIF(@p9, ''))",
                    a.ArticleName, a.ArticleType, a.ArticleContent, a.DatePost, a.Position, a.Region,
                    a.StatusId, a.StatusName, a.ImagePath, a.FilePath);
            int rows = SqlHelper.Execute(@"UPDATE Articles SET
                    ArticleName = CASE WHEN @p1 IS NULL THEN ArticleName ELSE NULLIF(@p1, '') END,
                    ArticleType = CASE WHEN @p2 IS NULL THEN ArticleType ELSE NULLIF(@p2, '') END,
                    ArticleContent = CASE WHEN @p3 IS NULL THEN ArticleContent ELSE NULLIF(@p3, '') END,
                    DatePost = COALESCE(@p4, DatePost),
                    Position = CASE WHEN @p5 IS NULL THEN Position ELSE NULLIF(@p5, '') END,
                    Region = CASE WHEN @p6 IS NULL THEN Region ELSE NULLIF(@p6, '') END,
                    StatusId = COALESCE(@p7, StatusId),
                    StatusName = CASE WHEN @p8 IS NULL THEN StatusName ELSE NULLIF(@p8, '') END,
                    ImagePath = CASE WHEN @p9 IS NULL THEN ImagePath ELSE NULLIF(@p9, '') END,
                    FilePath = CASE WHEN @p10 IS NULL THEN FilePath ELSE NULLIF(@p10, '') END
                WHERE Id = @p0",
                a.Id, a.ArticleName, a.ArticleType, a.ArticleContent, a.DatePost, a.Position, a.Region,
                a.StatusId, a.StatusName, a.ImagePath, a.FilePath);
            return rows > 0 ? a.Id : 0;
        }

        /// <summary>Deletes an article with its slides; the number of articles deleted.</summary>
        public static int? Delete(int id)
        {
            SqlHelper.Execute("DELETE FROM ArticlesGallery WHERE ArticleId = @p0", id);
            return SqlHelper.Execute("DELETE FROM Articles WHERE Id = @p0", id);
        }

        /// <summary>The slide of ArticlesGalleryId (null: any) of the article ArticleId (null: any), in their order.</summary>
        public static List<ArticlesGallery> GetGalleries(int? ArticlesGalleryId, int? ArticleId)
        {
            return SqlHelper.Query<ArticlesGallery>(@"SELECT * FROM ArticlesGallery
                WHERE (@p0 IS NULL OR Id = @p0) AND (@p1 IS NULL OR ArticleId = @p1)
                ORDER BY ""Index"", Id", ArticlesGalleryId, ArticleId);
        }

        /// <summary>Inserts a slide (Id 0 or less) or updates the one of Id; the slide's id, 0 when none has that Id.</summary>
        public static int SaveGallery(ArticlesGallery g)
        {
            if (g.Id <= 0)
                return (int)SqlHelper.Insert(@"INSERT INTO ArticlesGallery (ArticleId, ImagePath, ""Index"", ImageName) VALUES (@p0, @p1, @p2, @p3)",
                    g.ArticleId, g.ImagePath, g.Index, g.ImageName);
            return SqlHelper.Execute(@"UPDATE ArticlesGallery SET ArticleId = @p1, ImagePath = @p2, ""Index"" = @p3, ImageName = @p4 WHERE Id = @p0",
                g.Id, g.ArticleId, g.ImagePath, g.Index, g.ImageName) > 0 ? g.Id : 0;
        }

        public static int? DeleteGallery(int id)
        {
            return SqlHelper.Execute("DELETE FROM ArticlesGallery WHERE Id = @p0", id);
        }

        /// <summary>Gives each slide of the table (columns Id, Sort) its place Sort; the number of slides changed.</summary>
        public static int SortImages(DataTable dt)
        {
            int rows = 0;
            foreach (DataRow r in dt.Rows)
                rows += SqlHelper.Execute(@"UPDATE ArticlesGallery SET ""Index"" = @p1 WHERE Id = @p0", r["Id"], r["Sort"]);
            return rows;
        }

        /// <summary>Sets a slide's caption; the number of slides changed (0 for an unknown id).</summary>
        public static int SaveImageName(int? id, string value)
        {
            return SqlHelper.Execute("UPDATE ArticlesGallery SET ImageName = @p1 WHERE Id = @p0", id, value);
        }
    }
}
