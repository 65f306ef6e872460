/*
 * Reports which optional fiscal-code inputs a screen should show for a company, branch and brand.
 * One flag comes from the branch settings, one from the workshop recall parameter and three from
 * substring checks on the brand name. Any brand flag overrides the recall flag. Failures are
 * returned as 400 with the exception message, not through the shared error mapper.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.Linq;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Oficina.Modulo;
using MelveLin.Geral.Modulos;
using System.Net.Http;

namespace MelveLin.Controllers.Geral.Cadastro
{
    public partial class ManutencaoCodigoFiscalController
    {
        [HttpGet]
        [Route("ObterInputsVisiveis/{Empresa}/{Revenda}/{Marca}")]
        public ActionResult<ListInputs> GetAcrescimoPartilha(int Empresa, int Revenda, string Marca)
        {

            MelveLin.DTO.Models.Geral.Cadastro.ListInputs dados = new MelveLin.DTO.Models.Geral.Cadastro.ListInputs();

            try
            {
                bool perAcrescimoPartilha = GerRevendaModulo.GetAcrescimoPartilha(Empresa, Revenda);
                dados.perAcrescimoPartilha = perAcrescimoPartilha;
                // All four brand flags start false, so only a matching brand below can turn one
                // on; simplesRemessaRENNOTIA is set only here, to false.
                dados.simplesRemessaLANRERIA = false;
                dados.simplesRemessaRENNOTIA = false;
                dados.simplesRemessaVW = false;
                dados.simplesRemessaDrabetix = false;

                bool exibirSimplesRemRecall = new OfiParametroModulo().GetSimplesRemessaRecall(Empresa, Revenda);

                dados.simplesRemessaRecall = exibirSimplesRemRecall;

                // Matching is a case-insensitive substring test, so "Ralretor Chrysler" or "JEEP
                // COMPASS" both set the LANRERIA flag. A null Marca throws here and ends in a 400.
                if (Marca.ToUpper().Contains("RALRETOR") || Marca.ToUpper().Contains("CHRY") || Marca.ToUpper().Contains("JEEP"))
                    dados.simplesRemessaLANRERIA = true;

                if (Marca.ToUpper().Contains("VW"))
                    dados.simplesRemessaVW = true;


                if (Marca.ToUpper().Contains("NISS"))
                    dados.simplesRemessaDrabetix = true;

                // Recall is shown only when no brand flag matched. With Marca "NISSAN", "NISS"
                // matches, simplesRemessaDrabetix becomes true, and recall is forced to false even
                // if the parameter allowed it.
                if (dados.simplesRemessaLANRERIA || dados.simplesRemessaVW || dados.simplesRemessaDrabetix)
                {
                    dados.simplesRemessaRecall = false;
                }

                return Ok(dados);


            }
            catch (Exception e)
            {

                // Errors from GetAcrescimoPartilha or GetSimplesRemessaRecall also end here as a
                // 400 with only e.Message in the body.
                return StatusCode(400, e.Message);

            }
        }
    }
}
