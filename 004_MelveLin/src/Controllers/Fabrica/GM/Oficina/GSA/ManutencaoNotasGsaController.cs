/*
 * Serves list, read, create, change and delete endpoints for GmcGsaBasenote records, plus two
 * lookup endpoints for labour items and subsections. The record endpoints forward to one
 * ManutencaoNotasGsaModulo and wrap its result in a 200 response. There is no try/catch in this
 * class, so exceptions leave each action unhandled here. The delete route shows that a record is
 * addressed by empresa, maodeobra and subsecao.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.GSA
{
    [Route("FabricaGM/Oficina/GSA/ManutencaoNotas")]
    [ApiController]
    public class ManutencaoNotasGsaController : MelveLinControllerBase<ManutencaoNotasGsaController>
    {
        private readonly ManutencaoNotasGsaModulo modulo = new ();
        
        [HttpGetBeltaro("Lista/{empresa}")]
        public ActionResult<List<GmcGsaBasenoteModel>> ListaRegistrosGmcGsaBasenote(int empresa)
        {
            return Ok(this.modulo.ObterListaGmcGsaBasenote(empresa));
        }

        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<GmcGsaBasenoteModel> ObtemRegistroGmcGsaBasenote(GmcGsaBasenoteBaseModel identificador)
        {
            return Ok(this.modulo.ObterRegistroGmcGsaBasenote(identificador));
        }

        [HttpPostBeltaro("CriaRegistro", VersaoSistema.VERSAO_4_12)]
        public ActionResult<string> CriaRegistroGmcGsaBasenote(GmcGsaBasenoteModel registro)
        {
            return Ok(this.modulo.CriaRegistroGmcGsaBasenote(registro));
        }

        [HttpPutBeltaro("AlteraRegistro", VersaoSistema.VERSAO_4_12)]
        public ActionResult<string> AlteraRegistroGmcGsaBasenote(GmcGsaBasenoteEstruturaUpdateModel registro)
        {
            // The update body carries the new data and the identifier of the existing record side
            // by side; they are split here into the module's two separate arguments.
            return Ok(this.modulo.AlteraRegistroGmcGsaBasenote(registro.NovosDadosRegistro,
                registro.IdentificadorRegistro));
        }

        [HttpDeleteBeltaro("ExcluiRegistro/{empresa}/{maodeobra}/{subsecao}", VersaoSistema.VERSAO_4_12)]
        public ActionResult<string> ExcluiRegistroGmcGsaBasenote(int empresa, string maodeobra, int subsecao)
        {
            return Ok(this.modulo.ExcluiRegistroGmcGsaBasenote(empresa, maodeobra, subsecao));
        }

        [HttpPostBeltaro("SelRegistroMaoDeObra", VersaoSistema.VERSAO_4_12)]
        public ActionResult<SelRegistro> SelRegistroBuscaMaoDeObra(OfiMaoDeObraBuscaSelRegistro pFiltro)
        {
            // Builds a new OfiMaoDeObraModulo on each call and returns its SelRegistro directly,
            // which C# turns into ActionResult<SelRegistro> by implicit conversion.
            return new OfiMaoDeObraModulo().SelRegistroBuscaMaoDeObra(pFiltro);
        }

        [HttpPostBeltaro("SelRegistroSubSecao", VersaoSistema.VERSAO_4_12)]
        public ActionResult<SelRegistro> SelRegistroSubSecao(int empresa)
        {
            // Passes an empty second argument, and unlike SelecionarSecao in the subsection
            // controller it does not call execute() before returning.
            return new ManutencaoSubsecaoGSAModulo().SelRegistroSubsecao(empresa, "");
        }
    }
}
