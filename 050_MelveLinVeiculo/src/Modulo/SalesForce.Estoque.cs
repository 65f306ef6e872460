using System;
using System.Data;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// The Renault Salesforce stock rows (REN_SALES_ESTOQUE), written through
    /// FuncoesSalesForceChryslerBD's Renault path.
    /// </summary>
    public partial class SalesForce
    {
        /// <summary>
        /// Sends the vehicle's stock status to the CRM: a REN_SALES_ESTOQUE row pending to be sent
        /// (STATUS_ENVIO 'P'), built from the vehicle as FuncoesSalesForceChryslerBD does for
        /// Renault, with the status given (the situation names of OperacaoEstoque: Estoque,
        /// Reservado, Alocado, Faturado, BloqComercial, Imobilizado...).
        /// </summary>
        public void SalesAtualizaEstoque(int empresa, int revenda, string veiculo, string status, IDbTransaction transaction = null)
        {
            var funcoesSales = new FuncoesSalesForceChryslerBD(DbContext);
            var estoque = funcoesSales.AlimentaEstoque(empresa, revenda, veiculo, true, transaction);

            estoque.DtaInclusao = DateTime.Now;
            estoque.StatusEnvio = 'P';
            estoque.Status = status;

            funcoesSales.IncluirEstoque(estoque, true, transaction);
        }

        /// <summary>
        /// Sends a stock operation of the vehicle to the CRM: a REN_SALES_ESTOQUE row pending to be
        /// sent, with the situation and status of the operation (as FuncoesSalesForceChryslerBD
        /// maps them), written only when the Renault rule lets the vehicle take the operation,
        /// unless ignorarVerificacao. With lancarErro false a failed write does not stop the caller.
        /// </summary>
        public void AtualizaEstoque(int empresa, int revenda, string veiculo, OperacaoEstoque operacao, bool ignorarVerificacao, bool lancarErro, IDbTransaction transaction = null)
        {
            var funcoesSales = new FuncoesSalesForceChryslerBD(DbContext);

            if (!ignorarVerificacao && !funcoesSales.VerificaOperacaoVeiculo(empresa, veiculo, operacao, true, transaction)) return;

            try
            {
                var estoque = funcoesSales.AlimentaEstoque(empresa, revenda, veiculo, true, transaction);

                estoque.DtaInclusao = DateTime.Now;
                estoque.StatusEnvio = 'P';

                FuncoesSalesForceChryslerBD.SetaSituacaoStatusEstoque(operacao, estoque);

                funcoesSales.IncluirEstoque(estoque, true, transaction);
            }
            catch when (!lancarErro)
            {
            }
        }

        /// <summary>
        /// Sends a change of the vehicle's reservation to the CRM: the stock row (REN_SALES_ESTOQUE,
        /// whose VALIDADE_RESERVA carries the reservation end) with the status given, e.g.
        /// "Disponivel" when the reservation is cancelled.
        /// </summary>
        public void SalesAtualizaReserva(int empresa, int revenda, string veiculo, string status, IDbTransaction transaction = null)
        {
            SalesAtualizaEstoque(empresa, revenda, veiculo, status, transaction);
        }

        /// <summary>
        /// The vehicle's options as the CRM takes them: the public codes (OPCIONAL_PUB) of the
        /// options on the chassis' follow-up sheet (OFI_FICHA_OPCIONAL) for the model, separated by
        /// commas; empty when it has none. opc is the EnvioOpcionaisSalesForce setting of the caller,
        /// which calls this only when the options are to be read from the vehicle.
        /// </summary>
        public string RetornaOpcionais(int empresa, string chassi, string modelo, char? opc)
        {
            string sql = @"SELECT VOM.OPCIONAL_PUB
                             FROM OFI_FICHA_OPCIONAL OFO
                            INNER JOIN VEI_OPCIONAL_MODELO VOM ON (VOM.EMPRESA = OFO.EMPRESA AND
                                                                   VOM.MODELO = OFO.MODELO AND
                                                                   VOM.OPCIONAL = OFO.OPCIONAL)
                            WHERE OFO.EMPRESA = :empresa
                              AND OFO.CHASSI = :chassi
                              AND OFO.MODELO = :modelo
                            ORDER BY VOM.OPCIONAL_PUB";

            var opcionais = DbContext.ObterListaScalar<string>(sql, new { empresa, chassi, modelo });

            return opcionais == null ? string.Empty : string.Join(",", opcionais);
        }
    }
}
