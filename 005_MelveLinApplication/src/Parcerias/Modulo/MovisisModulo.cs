/*
 * Fetches a client's open budgets through the workshop budget service and converts each one, along
 * with its parts and services, into the response models returned here.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Infra.Utils;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Application.Parcerias.Modulo
{
    public class MovisisModulo : BaseModulo
    {
        public MovisisModulo() : this(null) { }
        public MovisisModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }


        public List<MovisisOrcamentoResponseModel> ObterOrcamentosAbertosCliente(int empresa, int revenda, long contato, int idCliente)
        {
            // The workshop service is built on this module's DbContext, so both use the same
            // context.
            var oficinaModulo = new OfiOrcamentoServico(DbContext);

            List<OfiOrcamentoModel> orcamentosModel = oficinaModulo.ObterOrcamentosAbertosCliente(empresa, revenda, contato, idCliente, false);

            List<MovisisOrcamentoResponseModel> movisisOrcamentosModel = new List<MovisisOrcamentoResponseModel>();
            foreach (var item in orcamentosModel)
            {
                // Of the names listed, Pecas and Servicos are rebuilt item by item below, while
                // Mecanicos gets no entries here.
                var novoItem = CNPUtilsInfra.ConverteObjeto<MovisisOrcamentoResponseModel>(item, new string[] { "Pecas", "Servicos", "Mecanicos" });
                // Both item.Pecas and novoItem.Pecas must be non-null, or this loop throws a
                // NullReferenceException.
                foreach (var peca in item.Pecas)
                {
                    novoItem.Pecas.Add(CNPUtilsInfra.ConverteObjeto<MovisisOrcamentoPecasModel>(peca, null));
                }

                foreach (var servico in item.Servicos)
                {
                    novoItem.Servicos.Add(CNPUtilsInfra.ConverteObjeto<MovisisOrcamentoServicosModel>(servico, null));
                }

                movisisOrcamentosModel.Add(novoItem);
            }

            // An empty service result yields an empty list.
            return movisisOrcamentosModel;
        }
    }
}
