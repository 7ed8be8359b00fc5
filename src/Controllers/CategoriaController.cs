/*
 * Exposes one POST action that records a CategoriaRequest and forwards it to
 * CategoriaDB.Categoria_pUP, returning the resulting string.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

using webapiControl.Clases;
using webapiControl.Database;
using webapiControl.Models.Request;


namespace webapiControl.Controllers
{
    public class CategoriaController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Categoria_pUP(Models.Request.CategoriaRequest categoriabase)
        {
            // Fresh CategoriaDB and LogClaseObjeto instances are created for every request rather
            // than kept on the controller.
            CategoriaDB lCategoriaDB = new CategoriaDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<CategoriaRequest>(categoriabase, categoriabase.oEntrada.Usuario, "Categoria/Categoria_pUP");
                // Besides the session block, only Id_Usuario, Cve_Operacion, Id_Categoria,
                // Desc_Categoria, Abrev_Categoria and Archivos_IMG are sent.
                ldata = lCategoriaDB.Categoria_pUP(categoriabase.oEntrada.Id_Ambiente, categoriabase.oEntrada.Usuario, categoriabase.oEntrada.Clave, categoriabase.oEntrada.Aplicacion, categoriabase.oEntrada.Equipo, categoriabase.oEntrada.Sesion, categoriabase.oEntrada.Pantalla, categoriabase.Id_Usuario, categoriabase.Cve_Operacion, categoriabase.Id_Categoria, categoriabase.Desc_Categoria, categoriabase.Abrev_Categoria, categoriabase.Archivos_IMG);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
