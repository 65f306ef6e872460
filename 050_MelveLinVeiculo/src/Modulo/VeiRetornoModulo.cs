/*
 * Reads and updates VEI_RETORNO entries and links them to, or unlinks them from, an invoice
 * identified by company, dealer, number, series, transaction type and counter. AlterarVeiRetorno
 * writes that invoice key onto the one entry picked by proposal, negotiation and sequence.
 * LimpaNotaFiscalVeiRetorno later nulls the same four columns on every entry carrying a given
 * invoice key, and both set SITUACAO to 'A'. The two read methods fetch entries by invoice key or
 * by proposal. Writes take an optional IDbTransaction that goes straight to DbContext so they can
 * join the caller's transaction.
 */
namespace MelveLin.Veiculo.Modulo 
{
    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.ExceptionManager;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using System.Collections.Generic;
    using System.Data;

    public class VeiRetornoModulo : BaseModulo
    {
        /// <summary>
        /// The parameterless constructor chains to the other with a null context, so both paths
        /// reach the same BaseModulo constructor, and what happens with null is decided there.
        /// </summary>
        public VeiRetornoModulo() : this(null)
        {
        }

        public VeiRetornoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Unlinks every row whose invoice columns match the request. pFiltro is itself the
        /// parameter object, so its property names must match :Empresa, :Revenda and the other
        /// placeholders. A null pFiltro fails with NullReferenceException at the first check.
        /// </summary>
        public void LimpaNotaFiscalVeiRetorno(LimpaNotaFiscalVeiRetornoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Each guard throws a BeltaroException with code 412 before any SQL runs, so nothing
            // is updated when a check fails.
            if (pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);

            if (pFiltro.Revenda == 0)
                throw new BeltaroException("Nenhuma Revenda informada!", null, 412);

            if (pFiltro.NumeroNotaFiscal == 0)
                throw new BeltaroException("Nenhum numero nota fiscal informado!", null, 412);

            // IsNullOrWhiteSpace rejects null, empty and blank strings such as "  ", so a series
            // made only of spaces never reaches the WHERE clause.
            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                throw new BeltaroException("Nenhuma série nota fiscal informada!", null, 412);

            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
                throw new BeltaroException("Nenhuma tipo de transação informada!", null, 412);

            // The numeric checks compare only with zero, so a negative counter still passes
            // through to the UPDATE.
            if (pFiltro.Contador == 0)
                throw new BeltaroException("Nenhum contador informado!", null, 412);


            // Matching on all six key columns limits the reset to entries linked to this exact
            // invoice. If none match, the UPDATE affects no rows.
            string commandText =
                "UPDATE VEI_RETORNO" +
                            "\nSET NUMERO_NOTA_FISCAL = NULL" +
                            "\n\t,SERIE_NOTA_FISCAL = NULL" +
                            "\n\t,TIPO_TRANSACAO = NULL" +
                            "\n\t,CONTADOR = NULL" +
                            "\n\t,SITUACAO = 'A'" +
                            "\nWHERE EMPRESA = :Empresa" +
                            "\n\tAND REVENDA = :Revenda" +
                            "\n\tAND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal" +
                            "\n\tAND SERIE_NOTA_FISCAL = :SerieNotaFiscal" +
                            "\n\tAND TIPO_TRANSACAO = :TipoTransacao" +
                            "\n\tAND CONTADOR = :Contador";

            DbContext.Execute(commandText, pFiltro, transaction);
        }

        /// <summary>
        /// The same model feeds both the SET values (invoice fields) and the WHERE key (company,
        /// dealer, proposal, negotiation, sequence), so all nine fields are required before the
        /// UPDATE.
        /// </summary>
        public void AlterarVeiRetorno(AlterarVeiRetornoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            if (pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);

            if (pFiltro.Revenda == 0)
                throw new BeltaroException("Nenhuma Revenda informada!", null, 412);

            if (pFiltro.NumeroNotaFiscal == 0)
                throw new BeltaroException("Nenhum numero nota fiscal informado!", null, 412);

            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                throw new BeltaroException("Nenhuma série nota fiscal informada!", null, 412);

            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
                throw new BeltaroException("Nenhuma tipo de transação informada!", null, 412);

            if (pFiltro.Contador == 0)
                throw new BeltaroException("Nenhum contador informado!", null, 412);

            // Proposal, negotiation and sequence are checked because they form the WHERE clause.
            // Without them the statement could not single out one entry.
            if (pFiltro.Proposta == 0)
                throw new BeltaroException("Nenhuma proposta informada!", null, 412);

            if (pFiltro.Negociacao == 0)
                throw new BeltaroException("Nenhuma negociação informada!", null, 412);

            if (pFiltro.Sequencia == 0)
                throw new BeltaroException("Nenhuma sequência informada!", null, 412);


            string commandText =
                "UPDATE VEI_RETORNO" +
                        "\nSET NUMERO_NOTA_FISCAL = :NumeroNotaFiscal" +
                        "\n\t,SERIE_NOTA_FISCAL = :SerieNotaFiscal" +
                        "\n\t,TIPO_TRANSACAO = :TipoTransacao" +
                        "\n\t,CONTADOR = :Contador" +
                        "\n\t,SITUACAO = 'A'" +
                        "\nWHERE EMPRESA = :Empresa" +
                        "\n\tAND REVENDA = :Revenda" +
                        "\n\tAND PROPOSTA = :Proposta" +
                        "\n\tAND NEGOCIACAO =:Negociacao" +
                        "\n\tAND SEQUENCIA = :Sequencia";

            DbContext.Execute(commandText, pFiltro, transaction);
        }

        /// <summary>
        /// Lists the entries attached to one invoice with proposal, vehicle, sale invoice data and
        /// return value. No transaction is accepted, so parametros is the only argument passed to
        /// the query.
        /// </summary>
        public List<VeiRetornoComissaoFIModel> ObterListaVeiRetornoComissaoFI(VeiRetornoComissaoFIParametrosModel parametros)
        {
            // The LEFT JOIN on FAT_MOVIMENTO_CAPA keeps entries that have no matching movement
            // row, and their invoice columns come back null. That join takes only the issued ('F')
            // movement of the proposal's contact, which is its sale invoice.
            string commandText =
                "SELECT" +
                                "\n\tP.PROPOSTA Proposta," +
                                "\n\tP.NEGOCIACAO_FINAL NegociacaoFinal," +
                                "\n\tP.VEICULO Veiculo," +
                                "\n\tM.NUMERO_NOTA_FISCAL NumeroNotaFiscal," +
                                "\n\tM.SERIE_NOTA_FISCAL SerieNotaFiscal," +
                                "\n\tM.DTA_ENTRADA_SAIDA DtaEntradaSaida," +
                                "\n\tR.SEQUENCIA Sequencia," +
                                "\n\tR.VAL_RETORNO ValRetorno" +
                                "\nFROM" +
                                "\n\tVEI_RETORNO R" +
                                "\nINNER JOIN VEI_PROPOSTA P ON" +
                                "\n\t(" +
                                "\n\t\tP.EMPRESA = R.EMPRESA" +
                                "\n\t\tAND P.REVENDA = R.REVENDA" +
                                "\n\t\tAND P.PROPOSTA = R.PROPOSTA" +
                                "\n\t\tAND P.NEGOCIACAO_FINAL = R.NEGOCIACAO" +
                                "\n\t\t)" +
                                "\nLEFT OUTER JOIN FAT_MOVIMENTO_CAPA M ON" +
                                "\n\t(" +
                                "\n\t\tM.EMPRESA = P.EMPRESA" +
                                "\n\t\tAND M.REVENDA = P.REVENDA" +
                                "\n\t\tAND M.CONTATO = P.CONTATO" +
                                "\n\t\tAND M.STATUS = 'F'" +
                                "\n\t\t)" +
                                "\nWHERE" +
                                "\n\tR.EMPRESA = :Empresa" +
                                "\n\tAND R.REVENDA = :Revenda" +
                                "\n\tAND R.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal" +
                                "\n\tAND R.SERIE_NOTA_FISCAL = :SerieNotaFiscal" +
                                "\n\tAND R.TIPO_TRANSACAO = :TipoTransacao" +
                                "\n\tAND R.CONTADOR = :Contador";

            List<VeiRetornoComissaoFIModel> lista = DbContext.ObterLista<VeiRetornoComissaoFIModel>(commandText, parametros);

            lista.ForEach(x =>
            {
                // The display fields are filled in memory after the query. When NegociacaoFinal is
                // numeric, the 00 format pads it to two digits, so proposal 1234 with negotiation
                // 3 yields "1234-03".
                x.PropostaNegociacaoFinal = $"{x.Proposta}-{x.NegociacaoFinal:00}";
                x.Sequencia = $"{x.Sequencia:00}";
            });

            return lista;
        }

        /// <summary>
        /// Returns the type and value of every entry on a proposal, across all of its negotiations,
        /// because no negotiation column is filtered. The inner join drops any entry whose type has
        /// no VEI_TIPO_RETORNO row for the same company with CONTROLA_EMPENHO = 'S'.
        /// </summary>
        public IEnumerable<VeiRetornoPropostaModel> ListarRetornoProposta(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string sql = @"SELECT VE.TIPO_RETORNO TipoRetorno, 
                                 VE.VAL_RETORNO ValRetorno, 
                                 TIP.DES_TIPO_RETORNO DesTipoRetorno
                            FROM VEI_RETORNO VE,
                                 VEI_PROPOSTA VP,
                                 VEI_TIPO_RETORNO TIP
                           WHERE VP.EMPRESA = :empresa
                             AND VP.REVENDA = :revenda
                             AND VP.PROPOSTA = :proposta
                             AND VE.EMPRESA = VP.EMPRESA
                             AND VE.REVENDA = VP.REVENDA
                             AND VE.PROPOSTA = VP.PROPOSTA
                             AND TIP.CONTROLA_EMPENHO = 'S'
                             AND TIP.EMPRESA = VP.EMPRESA
                             AND TIP.TIPO_RETORNO = VE.TIPO_RETORNO";


            // The anonymous object's lowercase member names bind to :empresa, :revenda and
            // :proposta. The optional transaction is passed on so the read runs inside the
            // caller's transaction.
            return DbContext.ObterLista<VeiRetornoPropostaModel>(sql, new { empresa, revenda, proposta }, transaction);
        }


    }
}
