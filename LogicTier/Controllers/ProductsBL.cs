using System;
using System.Collections.Generic;
using System.Data;
using LogicTier.Helper;
using LogicTier.Models;
using Mono.Data.Sqlite;

namespace LogicTier.Controllers
{
    public class ProductsBL
    {
        /// <summary>
        /// pm.Id is the category of the model's product name. It is null when that name is not in
        /// ProductMaster.
        /// </summary>
        private const string select = @"SELECT p.*, pm.Id FROM Products p LEFT JOIN ProductMaster pm ON pm.Product = p.Product ";

        private static readonly string[] fields = { "Product", "Range", "Capacity", "Type", "Model", "RangeSellout", "RangeDisplay", "GroupRange" };

        /// <summary>
        /// The match ignores case and returns the name as written in fields. Any other name throws,
        /// because the result is spliced into SQL.
        /// </summary>
        private static string Field(string name)
        {
            int i = Array.FindIndex(fields, f => string.Equals(f, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new ArgumentException("Unknown field " + name);
            return fields[i];
        }

        /// <summary>The product list of the Products page (ObjectDataSource odsProductList).
        /// status: false = current models, true = models marked Deleted, null = all.</summary>
        public List<Products> getList(string product, string range, string model, string capacity, string type, bool? status)
        {
            // This overload passes a nullable status, so null lists all models. The other overload
            // defaults to current models only.
            return Find(product, range, model, capacity, type, null, status);
        }

        /// <summary>Models; each null argument is no filter; status: false = current models, true = models marked Deleted.</summary>
        public List<Products> getList(string product = null, string range = null, string model = null, string capacity = null,
            string type = null, string rangeSellout = null, bool status = false)
        {
            return Find(product, range, model, capacity, type, rangeSellout, status);
        }

        private List<Products> Find(string product, string range, string model, string capacity, string type, string rangeSellout, bool? status)
        {
            // status is compared with Deleted, and null skips that filter. Model is a "contains"
            // match, while the other filters are exact.
            return SqlHelper.Query<Products>(select + @"WHERE (@p6 IS NULL OR p.Deleted = @p6)
                  AND (@p0 IS NULL OR p.Product = @p0) AND (@p1 IS NULL OR p.Range = @p1)
                  AND (@p2 IS NULL OR p.Model LIKE '%' || @p2 || '%') AND (@p3 IS NULL OR p.Capacity = @p3)
                  AND (@p4 IS NULL OR p.Type = @p4) AND (@p5 IS NULL OR p.RangeSellout = @p5)
                ORDER BY p.Product, p.Range, p.Model",
                CodeHelper.Blank(product), CodeHelper.Blank(range), CodeHelper.Blank(model), CodeHelper.Blank(capacity),
                CodeHelper.Blank(type), CodeHelper.Blank(rangeSellout), status);
        }

        /// <summary>The distinct values of fieldDisplay among the current models whose fieldName is fieldValue (null: all),
        /// in the property named fieldDisplay (the cascading combos).</summary>
        public List<Products> getField(string fieldName, string fieldValue, string fieldDisplay)
        {
            // fieldDisplay is checked first, so an unknown display name throws even when there is
            // no filter.
            string display = Field(fieldDisplay);
            string value = CodeHelper.Blank(fieldValue);
            // The filter applies only when both fieldName and fieldValue are non-blank. @p0 is
            // passed even when it is unused.
            string where = value == null || CodeHelper.Blank(fieldName) == null ? "" : " AND " + Field(fieldName) + " = @p0";
            // Only the property named by fieldDisplay is filled in each item.
            return SqlHelper.Query<Products>("SELECT DISTINCT " + display + " FROM Products WHERE Deleted = 0 AND COALESCE(" + display + ", '') <> ''"
                + where + " ORDER BY " + display, value);
        }

        /// <summary>The product categories (Id, Product).</summary>
        public List<Products> getProduct()
        {
            return SqlHelper.Query<Products>("SELECT Id, Product FROM ProductMaster ORDER BY Product");
        }

        /// <summary>Each product category (Id, Product) with each RangeSellout of its current models.</summary>
        public List<Products> getMaster()
        {
            // The inner join leaves out categories with no current model that has a RangeSellout.
            // Each category gives one row per distinct RangeSellout.
            return SqlHelper.Query<Products>(@"SELECT pm.Id, pm.Product, r.RangeSellout FROM ProductMaster pm
                JOIN (SELECT DISTINCT Product, RangeSellout FROM Products WHERE Deleted = 0 AND COALESCE(RangeSellout, '') <> '') r
                  ON r.Product = pm.Product
                ORDER BY pm.Id, r.RangeSellout");
        }

        /// <summary>The current models.</summary>
        public List<Products> getActive()
        {
            return SqlHelper.Query<Products>(select + "WHERE p.Deleted = 0 ORDER BY p.Model");
        }

        /// <summary>True when no model is named model yet.</summary>
        public bool Verifymodel(string model)
        {
            // The comparison trims and ignores case, and counts models marked Deleted too. A null
            // model is checked as "".
            return Convert.ToInt64(SqlHelper.Scalar("SELECT COUNT(*) FROM Products WHERE Model = @p0 COLLATE NOCASE", (model ?? "").Trim())) == 0;
        }

        private static void AddCategory(string product)
        {
            // A blank name is never added. The insert is ignored when a constraint rejects it.
            if (CodeHelper.Blank(product) != null)
                SqlHelper.Execute("INSERT OR IGNORE INTO ProductMaster (Product) VALUES (@p0)", product.Trim());
        }

        public int Insert(Products p)
        {
            AddCategory(p.Product);
            // Model is trimmed, matching the trimmed check in Verifymodel. A null Model throws
            // here, after its category has already been added.
            return (int)SqlHelper.Insert(@"INSERT INTO Products (Product, Model, Capacity, Range, Type, Description, Deleted, IsNew, RangeSellout, RangeDisplay, GroupRange)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                CodeHelper.Blank(p.Product), p.Model.Trim(), CodeHelper.Blank(p.Capacity), CodeHelper.Blank(p.Range), CodeHelper.Blank(p.Type),
                p.Description, p.Deleted, p.IsNew, CodeHelper.Blank(p.RangeSellout), CodeHelper.Blank(p.RangeDisplay), CodeHelper.Blank(p.GroupRange));
        }

        /// <summary>Updates a model (the model name itself stays).</summary>
        public int Update(Products p)
        {
            AddCategory(p.Product);
            // Model is not in the SET, so the name stays. Every other column is overwritten, even
            // with null.
            return SqlHelper.Execute(@"UPDATE Products SET Product = @p1, Capacity = @p2, Range = @p3, Type = @p4, Description = @p5,
                    Deleted = @p6, IsNew = @p7, RangeSellout = @p8, RangeDisplay = @p9, GroupRange = @p10
                WHERE ProductId = @p0",
                p.ProductId, CodeHelper.Blank(p.Product), CodeHelper.Blank(p.Capacity), CodeHelper.Blank(p.Range), CodeHelper.Blank(p.Type),
                p.Description, p.Deleted, p.IsNew, CodeHelper.Blank(p.RangeSellout), CodeHelper.Blank(p.RangeDisplay), CodeHelper.Blank(p.GroupRange));
        }

        /// <summary>Deletes a model and its listed prices.</summary>
        public int Delete(int id)
        {
            // The listed prices are deleted before the model they refer to.
            return SqlHelper.Execute("DELETE FROM ListedPrice WHERE ProductId = @p0; DELETE FROM Products WHERE ProductId = @p0", id);
        }

        /// <summary>The listed prices of a model, latest first (none for a null id).</summary>
        public List<ListedPrice> getPriceByProduct(int? ProductId)
        {
            return SqlHelper.Query<ListedPrice>(@"SELECT l.*, p.Model FROM ListedPrice l JOIN Products p ON p.ProductId = l.ProductId
                WHERE l.ProductId = @p0 ORDER BY l.ActiveDate DESC, l.ListedPriceId DESC", ProductId);
        }

        /// <summary>The current models with their latest listed price: ProductId, Product, Range, Model, Price, ActiveDate ("yyyy-MM").</summary>
        public DataTable getListPrice()
        {
            // The subquery picks one price per model: the latest ActiveDate, with ties going to
            // the highest ListedPriceId. Models without a price are still listed, with a null
            // Price.
            return SqlHelper.Table(@"SELECT p.ProductId, p.Product, p.Range, p.Model, l.Price, substr(l.ActiveDate, 1, 7) AS ActiveDate
                FROM Products p LEFT JOIN ListedPrice l ON l.ListedPriceId =
                    (SELECT x.ListedPriceId FROM ListedPrice x WHERE x.ProductId = p.ProductId ORDER BY x.ActiveDate DESC, x.ListedPriceId DESC LIMIT 1)
                WHERE p.Deleted = 0
                ORDER BY p.Product, p.Range, p.Model");
        }

        /// <summary>Removes the listed prices of a month, in the transaction when one is given.</summary>
        public int DeleteListPrice(int month, int year, SqliteTransaction transaction = null)
        {
            return SqlHelper.Execute(transaction, "DELETE FROM ListedPrice WHERE substr(ActiveDate, 1, 7) = @p0", CodeHelper.MonthKey(year, month));
        }
    }
}
