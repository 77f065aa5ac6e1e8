using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;
using Mono.Data.Sqlite;

namespace LogicTier.Controllers
{
    public class ProductByBrandBL
    {
        /// <summary>Every model of the price survey.</summary>
        public List<ProductByBrand> GetDynamic()
        {
            return SqlHelper.Query<ProductByBrand>("SELECT * FROM ProductByBrand ORDER BY BrandId, Product, Model");
        }

        /// <summary>Adds a model; returns its new Id.</summary>
        public long Save(ProductByBrand p)
        {
            return SqlHelper.Insert("INSERT INTO ProductByBrand (BrandId, BrandName, Product, Cat, Range, Model, Cap) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                p.BrandId, p.BrandName, p.Product, p.Cat, p.Range, p.Model, p.Cap);
        }

        /// <summary>Removes the survey's prices of a month (by ReportDate), in the transaction when one is given.</summary>
        public int DeletePriceByBrand(int month, int year, SqliteTransaction transaction = null)
        {
            // A null transaction runs the delete on its own. For month 7 and year 2023, every
            // report dated in "2023-07" is removed.
            return SqlHelper.Execute(transaction, "DELETE FROM PriceByBrand WHERE substr(ReportDate, 1, 7) = @p0", CodeHelper.MonthKey(year, month));
        }
    }
}
