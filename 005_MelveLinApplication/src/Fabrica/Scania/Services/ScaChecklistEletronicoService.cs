/*
 * Forwards checklist work to one ScaChecklistEletronicoModulo. That covers a filtered list of
 * checklists, the identifying header for an nroOs, the checklist items for a verification list and
 * nroOs, and saving a filled checklist. No method takes a transaction; each takes business keys or
 * a request object and returns the module's result.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Fabrica.Ixrano.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaChecklistEletronicoService
    {
        /// <summary>
        /// Created once per service instance and shared by all four methods.
        /// </summary>
        private ScaChecklistEletronicoModulo modulo = new ScaChecklistEletronicoModulo();

        public List<ScaChecklistEletronicoResult> ObterLista(ScaChecklistEletronicoListarRequest filtro)
        {
            return modulo.ObterLista(filtro);
        }

        /// <summary>
        /// The header is keyed by empresa, revenda and nroOs.
        /// </summary>
        public ScaChecklistIdentificacaoResult BuscarIdentificacaoChecklist(int empresa, int revenda, int nroOs)
        {
            return modulo.BuscarIdentificacaoChecklist(empresa, revenda, nroOs);
        }
                            
        /// <summary>
        /// Items are chosen by empresa, revenda, the listaVerificacao number and nroOs.
        /// </summary>
        public List<ScaChecklistItemResult> BuscarChecklist(int empresa, int revenda, int listaVerificacao, int nroOs)
        {
            return modulo.BuscarChecklist(empresa, revenda, listaVerificacao, nroOs);
        }

        /// <summary>
        /// The whole checklist travels in one request object, and the module's string result is
        /// returned as is.
        /// </summary>
        public string SalvarChecklist(ScaChecklistSalvarRequest checklist)
        {
            return modulo.SalvarChecklist(checklist);
        }
    }

}
