/*
 * Exposes one script-callable, session-enabled method that forwards an article id and an image
 * name to ArticlesBL.SaveImageName and returns "Ok" for a positive result, otherwise "Fail".
 */
using LogicTier.Controllers;
using System.ComponentModel.Design;
using System.Web;
using System.Web.Services;

namespace WebApplication.Pages
{
    /// <summary>
    /// Summary description for FunctionArticleService
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class FunctionArticleService : System.Web.Services.WebService
    {

        [WebMethod(EnableSession = true)]
        public string SaveImageName(int? Id, string value)
        {
            if(ArticlesBL.SaveImageName(Id,value)>0)
                return "Ok";
            return "Fail";
        }
    }
}
