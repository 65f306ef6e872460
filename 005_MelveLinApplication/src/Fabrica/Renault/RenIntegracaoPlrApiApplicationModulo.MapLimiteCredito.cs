/*
 * Turns credit-limit rows into one submission record per client and CPF/CNPJ pair, summing the
 * amounts of that pair.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        public enum OrigemPedidoPlr
        {
            API,
            Arquivo
        }

        private IEnumerable<PlrApiCargaLimiteCreditoEnvio> MapPlrApiCargaLimiteCreditoEnvio(List<PlrApiCargaLimiteCreditoModel> toMap, int? concessionariaId)
        {
            // A null or empty list yields an empty sequence instead of an error.
            if (toMap == null || !toMap.Any())
            {
                return Enumerable.Empty<PlrApiCargaLimiteCreditoEnvio>();
            }

            var contador = 1;
            // Every record gets the same year-month from DataHoraBD, as a yyyyMM integer.
            var anoMes = int.Parse(funcoesGerais.DataHoraBD(null).ToString("yyyyMM"));

            // ToList runs the query once, so Id counts 1, 2, 3 in group order; a null limit counts
            // as 0 in ValorTotal.
            return toMap.GroupBy(x => new { x.Cliente, x.CpfCnpj }).Select(g => new PlrApiCargaLimiteCreditoEnvio
            {
                Id = contador++.ToString(),
                ConcessionariaId = concessionariaId,
                CpfCnpj = g.Key.CpfCnpj,
                AnoMes = anoMes,
                ValorTotal = g.Sum(x => x.ValorLimiteCredito ?? 0),
                SaldoDisponivel = g.Sum(x => x.ValorSaldoDisponivel),
                Cliente = g.Key.Cliente
            }).ToList();
        }
    }
}
