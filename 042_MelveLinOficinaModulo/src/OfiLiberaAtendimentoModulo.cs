/*
 * Decides whether a service contact may be opened under the warranty limits read through
 * OfiParametroModulo. LiberaAtendimentoOFI compares the vehicle's months since first sale against
 * the deadline. It then compares the contact's parts-plus-services total from
 * BuscaValorAtendimento against the authorised value, and reports release only when both limits
 * are still set.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models;
using System;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public class OfiLiberaAtendimentoModulo : BaseModulo
    {
        public OfiLiberaAtendimentoModulo() { }
        public OfiLiberaAtendimentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// A null or empty chassis returns false before the parameters are read; exceeding the
        /// month limit returns false at once, while exceeding the value limit nulls
        /// ValorAutorizadoAberturaOs so the final check fails.
        /// </summary>
        public bool LiberaAtendimentoOFI(int empresa, int revenda, long contato, string chassi)
        {
            if (string.IsNullOrEmpty(chassi))
            {
                return false;
            }

            OfiParametroModel ofiParametroModel = new OfiParametroModulo(empresa, revenda).ObterDadosOfiParametro();

            //verificando se os parâmetros relacionados a garantia estão preenchidos
            if ((ofiParametroModel.PrazoGarantiaAberturaOs != null && ofiParametroModel.PrazoGarantiaAberturaOs > 0)
                || (ofiParametroModel.ValorAutorizadoAberturaOs != null && ofiParametroModel.ValorAutorizadoAberturaOs > 0))
            {
                string sqlDataEntregaChassi = "Select DTA_PRIMEIRA_VENDA from OFI_FICHA_SEGUIMENTO WHERE CHASSI = :chassi";
                DateTime? dataEntregaChassi = DbContext.ObterScalar<DateTime?>(sqlDataEntregaChassi, new
                {
                    chassi = chassi
                });
                // Without a first-sale date in OFI_FICHA_SEGUIMENTO the month check is skipped and
                // only the value is tested.
                if (dataEntregaChassi != null)
                {
                    // Months count year and month only, ignoring days: first sale March 2022 and
                    // today January 2024 give (2024-2022)*12 + (1-3) = 22, which passes a deadline
                    // of 24 but fails 20. A null deadline makes the comparison false.
                    int garantiasRealizadas = ((DateTime.Now.Year - dataEntregaChassi.Value.Year) * 12) + (DateTime.Now.Month - dataEntregaChassi.Value.Month);
                    if (garantiasRealizadas > ofiParametroModel.PrazoGarantiaAberturaOs)
                    {
                        ofiParametroModel.PrazoGarantiaAberturaOs = null;
                        return false;
                    }
                }

                ValorTotalAuxiliarModel valorTotalAuxiliarModel = BuscaValorAtendimento(empresa, revenda, contato);
                // A null sum (no parts or no services at all) counts as zero in the total.
                decimal? ValorTotalAtendimento = (valorTotalAuxiliarModel.ValorTotalPecas ?? 0) + (valorTotalAuxiliarModel.ValorTotalServicos ?? 0);
                if (ValorTotalAtendimento > ofiParametroModel.ValorAutorizadoAberturaOs)
                {
                    ofiParametroModel.ValorAutorizadoAberturaOs = null;
                }
            }

            // When neither parameter is above zero the block is skipped and this only checks that
            // both are non-null: both 0 gives true, either null gives false.
            return ofiParametroModel.PrazoGarantiaAberturaOs != null && ofiParametroModel.ValorAutorizadoAberturaOs != null;
        }

        /// <summary>
        /// Each line is priced as quantity times unit price minus discount, with a null discount,
        /// and for services a null unit price, taken as 0. The optional transaction is passed
        /// through so the read can run inside the caller's.
        /// </summary>
        public ValorTotalAuxiliarModel BuscaValorAtendimento(int Empresa, int Revenda, long Contato, DbTransaction transaction = null)
        {
            // Parts and services are summed in separate subqueries, so each line is counted once.
            string query = @"Select   (select sum((PEC.QUANTIDADE * PEC.VAL_UNITARIO) - COALESCE(PEC.VAL_DESCONTO,0)) from OFI_PECA_SOLICITADA PEC
		                                where PEC.EMPRESA = OA.EMPRESA AND PEC.REVENDA = OA.REVENDA AND PEC.CONTATO = OA.CONTATO) ValorTotalPecas,
		                            (select sum((SER.QUANTIDADE * COALESCE(SER.VAL_UNITARIO,0)) - COALESCE(SER.VAL_DESCONTO,0)) from OFI_SERVICO_SOLICITADO SER
		                                where SER.EMPRESA = OA.EMPRESA AND SER.REVENDA = OA.REVENDA AND SER.CONTATO = OA.CONTATO) ValorTotalServicos 
                            from OFI_ATENDIMENTO OA
		                    where OA.EMPRESA = :Empresa and OA.REVENDA = :Revenda and OA.CONTATO = :Contato";
            return DbContext.Obter<ValorTotalAuxiliarModel>(query, new { Empresa = Empresa, Revenda = Revenda, Contato = Contato }, transaction);
        }
    }
}
