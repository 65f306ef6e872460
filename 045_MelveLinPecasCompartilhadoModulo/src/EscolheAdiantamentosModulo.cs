/*
 * Lists a customer's advance titles (FIN_TITULO rows of type 'AD') and works out how much of each
 * is still left to spend. ObterListaAdiantamentos loads the candidate titles. It then subtracts in
 * C# what was already paid, what FormasPagamentoModulo reports as used, and what ValorComprometido
 * finds tied up in open service forms, and keeps rows whose balance is not negative.
 * ObterListaAdiantamentosPaginada does similar arithmetic inside one SQL filter, pages the result
 * through SQLPaginacao, and then has ObtemNumeroDeRegistro number the rows. Both paths first map
 * the payment condition's type to a pay or receive side, and both read the FIN_PARAMETRO flag that
 * ties advances to the condition's origin.
 */
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    /// <summary>
    /// Declares no fields. Each call builds its own SQL text and its own FormasPagamentoModulo
    /// instance, so nothing carries over between requests.
    /// </summary>
    public class EscolheAdiantamentosModulo : BaseModulo
    {
        /// <summary>
        /// Builds the non-paged response: whether the client can be edited, the kept titles with
        /// their remaining balances, an optional origin-mismatch message, and the purchase value
        /// echoed back. item.CondicaoSelecionada must be set, because its Condicao is read twice.
        /// Each candidate title costs three more queries (paid, used, committed), so database round
        /// trips grow with the number of advances.
        /// </summary>
        public AdiantamentoResponse ObterListaAdiantamentos(ValorPagamentoRequest item)
        {
            // ClienteEditavel is true only when VerificaFuncao returns exactly "S" for this user
            // and function 769. Any other answer leaves it false.
            AdiantamentoResponse result = new()
            {
                ClienteEditavel = UsuariosModulo.VerificaFuncao(item.Usuario, 769).UsuarioPossuiFuncao == "S",
            };

            // The condition's TIPO_PAGTO decides which side of the ledger the advances are read
            // from.
            string sql = "SELECT TIPO_PAGTO FROM FAT_CONDICAO_PAGAMENTO WHERE CONDICAO = :Condicao and EMPRESA = :Empresa";
            object dbObj = new { item.Empresa, item.CondicaoSelecionada.Condicao };
            // When the condition has no row or its type is null, a blank char is used. The check
            // below then treats it like any type other than 'E'.
            char condicaoTipoPagamento = DbContext.ExecuteScalar<char?>(sql, dbObj).GetValueOrDefault(' ');

            // The default side is 'P', and only TIPO_PAGTO 'E' switches it to 'R'. For example,
            // 'E' gives 'R', while 'S' or ' ' gives 'P'.
            char pagarReceber = 'P';

            if (condicaoTipoPagamento == 'E')
                pagarReceber = 'R';

            // Candidates are advance titles of this client on the chosen side, with status EM or
            // PP and no PLANO_CONTRATO. Because of the left join, titles that have no matching
            // FIN_ORIGEM row are still returned.
            sql = @"SELECT FTI.TITULO Titulo, FTI.DUPLICATA Duplicata, FTI.VAL_TITULO ValorTitulo, FTI.CLIENTE Cliente, FTI.EMPRESA Empresa, FTI.REVENDA Revenda, FIO.ORIGEM Origem, FIO.DES_ORIGEM DescricaoOrigem FROM FIN_TITULO FTI LEFT OUTER JOIN FIN_ORIGEM FIO ON FIO.EMPRESA = FTI.EMPRESA AND FIO.REVENDA = FTI.REVENDA
                    AND FIO.ORIGEM  = FTI.ORIGEM WHERE FTI.EMPRESA = :Empresa AND FTI.CLIENTE = :Cliente AND FTI.TIPO = 'AD' AND FTI.PAGAR_RECEBER = :PagarReceber AND FTI.STATUS in ('EM', 'PP') AND FTI.PLANO_CONTRATO is NULL ";

            // The same instance serves the revenda check just below and the per-title used-value
            // lookup inside the loop.
            FormasPagamentoModulo formasPagamentoModulo = new();

            //Caso o CanalOrigemConfigurado seje o de Adiantamento e venda de peça de outra revenda devo efetuar a lógica abaixo
            if (!formasPagamentoModulo.UsaADOutrasRevendas(item.Empresa, item.Revenda, null))
                sql += " AND FTI.REVENDA = :Revenda";

            // Revenda is always bound, but it only filters when the AND FTI.REVENDA clause was
            // appended above. Otherwise titles from every revenda of the company come back.
            List<AdiantamentoModel> listaAdiantamentos = DbContext.ObterLista<AdiantamentoModel>(sql, new { item.Empresa, item.Revenda, item.Cliente, PagarReceber = pagarReceber });

            // The condition's origin is read in a separate query from its type.
            sql = "SELECT ORIGEM FROM FAT_CONDICAO_PAGAMENTO WHERE EMPRESA = :Empresa and CONDICAO = :Condicao";
            dbObj = new { item.Empresa, item.CondicaoSelecionada.Condicao };
            // A missing row or null origin gives -1, and that is the value titles are compared
            // against when the origin rule below is on.
            int origemCondPag = DbContext.ObterScalar<int?>(sql, dbObj).GetValueOrDefault(-1);

            // FIN_PARAMETRO is read for the request's company and revenda, not for each title's
            // revenda.
            sql = "select USA_ADIANTAMENTO_IGUAL_PAG from FIN_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

            // Only an explicit 'S' turns the origin rule on. Null or any other value counts as
            // 'N'.
            bool usaAdiantIgualOrigemCondPag = DbContext.ObterScalar<char?>(sql, new { item.Empresa, item.Revenda }).GetValueOrDefault('N') == 'S';

            // When there are no candidates, ListaAdiantamento is never assigned here and keeps
            // whatever AdiantamentoResponse sets it to.
            if (listaAdiantamentos.Count > 0)
            {
                int count = 0;
                // A new list is created on each call that finds candidates, so callers never share
                // a list.
                result.ListaAdiantamento = [];
                foreach (var item1 in listaAdiantamentos)
                {
                    // ValorTitulo is overwritten in place with the remaining balance. That is the
                    // face value minus payments on the title, minus what FormasPagamentoModulo
                    // counts as used (called with 2), minus amounts committed in open forms. These
                    // lookups use the title's own Revenda, not the request's, which matters when
                    // advances from other revendas are allowed. Example: 1000 − 300 paid − 200
                    // used − 100 committed = 400 left.
                    item1.ValorTitulo = item1.ValorTitulo - ValorPagoTitulo(item.Empresa, item1.Revenda, item.Contato, item.Cliente, item1.Duplicata, item1.Titulo) -
                        formasPagamentoModulo.ValorUtilizadoTitulo(item.Empresa, item1.Revenda, item.Cliente, 2, item1.Duplicata, item1.Titulo) -
                        ValorComprometido(item.Empresa, item1.Revenda, item.Cliente, item1.Duplicata, item1.Titulo);

                    // A title with a balance of exactly 0 is still listed. Only a negative result
                    // is dropped, with no message; for example, 1000 − 700 − 400 = −100.
                    if (item1.ValorTitulo >= 0)
                    {
                        // When the origin rule is on, a title whose origin differs from
                        // origemCondPag is left out and the warning is set. Matching titles are
                        // still added, so the response can carry both a list and the message.
                        if (usaAdiantIgualOrigemCondPag && origemCondPag != item1.Origem)
                        {
                            // One mismatch is enough to turn MostrarMensagem on. Later mismatches
                            // just write the same text again.
                            result.MensagemErro = "Existem Adiantamentos em aberto com Origens diferentes da condição de pagamento selecionada.";
                            result.MostrarMensagem = true;
                        }
                        else
                        {
                            // count goes up only for titles that are added, so skipped titles
                            // leave no gap in the numbering.
                            count += 1;
                            // Numero is increased by count, not assigned. A row that arrives with
                            // Numero 0 ends up with its 1-based position, so the third accepted
                            // title gets 3.
                            item1.Numero += count;
                            result.ListaAdiantamento.Add(item1);
                        }
                    }
                }
            }

            // ValorDaCompra is copied unchanged from the request so the caller sees it next to the
            // balances.
            result.ValorDaCompra = item.Valor;

            return result;

        }

        /// <summary>
        /// Paged variant: the remaining-balance arithmetic runs inside the WHERE clause. It does
        /// not call ValorPagoTitulo, ValorComprometido or ValorUtilizadoTitulo, so changes to those
        /// methods do not affect this path. An origin mismatch is applied here as a filter, not
        /// reported as a message. item.DadosAdicionais and its CondicaoSelecionada must be set.
        /// </summary>
        public SQLPaginacaoResultado<AdiantamentoModel> ObterListaAdiantamentosPaginada(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, ValorPagamentoRequest> item)
        {

            // Same type lookup as the non-paged method, with a blank char when the type is
            // missing.
            var sql = "SELECT TIPO_PAGTO FROM FAT_CONDICAO_PAGAMENTO WHERE CONDICAO = :Condicao and EMPRESA = :Empresa";
            object dbObj = new { item.DadosAdicionais.Empresa, item.DadosAdicionais.CondicaoSelecionada.Condicao };
            char condicaoTipoPagamento = DbContext.ExecuteScalar<char?>(sql, dbObj).GetValueOrDefault(' ');

            // Same mapping: 'E' gives 'R', anything else gives 'P'. The result is written into the
            // SQL text below as a quoted literal, so the interpolated value can only ever be one
            // of these two characters.
            char pagarReceber = 'P';

            if (condicaoTipoPagamento == 'E')
                pagarReceber = 'R';

            // A title passes only if a strictly positive amount is left. That amount is VAL_TITULO
            // minus title payments, minus VEI_PAGAMENTO sums (situation N or A, proposal not 7, 8
            // or 9), minus origin 'P' forms, minus origin 'G' service-order forms. Each part
            // counts as 0 when null. A title left at exactly 0 is excluded, unlike in the
            // non-paged method. The proposal subquery gets "top 1" on SQL Server or ROWNUM = 1 on
            // Oracle so it returns a single row; other databases get neither. The 'G' part skips
            // contacts already counted by a 'P' form on the same title.
            var sqlFrom = @$"SELECT FTI.TITULO Titulo,
                               FTI.DUPLICATA Duplicata,
                               FTI.VAL_TITULO ValorTitulo,
                               FTI.CLIENTE Cliente,
                               FTI.EMPRESA Empresa,
                               FTI.REVENDA Revenda,
                               FIO.ORIGEM Origem,
                               FIO.DES_ORIGEM DescricaoOrigem
                         FROM FIN_TITULO FTI
                                LEFT OUTER JOIN FIN_ORIGEM FIO ON FIO.EMPRESA = FTI.EMPRESA AND FIO.REVENDA = FTI.REVENDA AND FIO.ORIGEM  = FTI.ORIGEM
                        WHERE FTI.EMPRESA = :Empresa
                           AND FTI.CLIENTE = :Cliente
                           AND FTI.TIPO = 'AD'
                           AND FTI.PAGAR_RECEBER = '{pagarReceber}'
                           AND FTI.STATUS in ('EM', 'PP')
                           AND FTI.PLANO_CONTRATO is NULL
                           and (
                           COALESCE(FTI.VAL_TITULO,0)
                           - coalesce((select sum(FTP.VAL_PAGAMENTO) from FIN_TITULO_PAGAMENTO FTP where FTP.EMPRESA = FTI.EMPRESA and FTP.REVENDA = FTI.REVENDA and FTP.TITULO = FTI.TITULO and FTP.DUPLICATA = FTI.DUPLICATA and FTP.CLIENTE = FTI.CLIENTE and FTP.TIPO = FTI.TIPO ),0)
                           - coalesce((select {(DbContext.IsSqlServer() ? "top 1" : "")} COALESCE((
                                            select SUM(VP.VAL_PAGAMENTO)
                                            from VEI_PAGAMENTO VP
                                              INNER JOIN VEI_PROPOSTA PP ON (PP.EMPRESA  = VP.EMPRESA and PP.REVENDA  = VP.REVENDA and PP.PROPOSTA = VP.PROPOSTA)
                                             WHERE VP.EMPRESA = TP.EMPRESA
                                                AND VP.REVENDA_TITULO = TP.REVENDA
                                                AND VP.TITULO = TP.TITULO
                                                AND VP.DUPLICATA = TP.DUPLICATA
                                                AND VP.CLIENTE = TP.CLIENTE
                                                AND VP.TIPO = TP.TIPO
                                                and VP.SITUACAO IN ('N', 'A')
                                                and PP.SITUACAO NOT IN ('7', '8', '9')), 0)
                                         from FIN_TITULO TP
                                          where TP.EMPRESA = FTI.EMPRESA
                                                   and TP.CLIENTE = FTI.CLIENTE
                                                   AND TP.DUPLICATA = FTI.DUPLICATA
                                                   and TP.TIPO = 'AD'
                                                   and TP.REVENDA = FTI.REVENDA
                                                   {(DbContext.IsOracle() ? " AND ROWNUM = 1" : "")}),0)
                                        - coalesce(( select sum(F.VALOR) VAL_COMPROMETIDO
                                                     from CAC_CONTATO C, OFI_FORMA_PAGAMENTO F, FIN_TITULO T
                                                     where C.EMPRESA = F.EMPRESA
                                                            and C.REVENDA = F.REVENDA
                                                            and C.CONTATO = F.CONTATO
                                                            and F.EMPRESA = T.EMPRESA
                                                            and F.REVENDA_TITULO = T.REVENDA
                                                            and F.TITULO = T.TITULO
                                                            and F.DUPLICATA = T.DUPLICATA
                                                            and (select case when f.CLIENTE_TITULO is not null
                                                                    then f.CLIENTE_TITULO
                                                                    else case when ATENDE.CLIENTE_FATURAMENTO is not null
                                                                        then  ATENDE.CLIENTE_FATURAMENTO
                                                                        else C.CLIENTE
                                                                    end
                                                                end CLIENTE
                                                                from OFI_ATENDIMENTO ATENDE
                                                                where C.EMPRESA = ATENDE.EMPRESA
                                                                    and C.REVENDA = ATENDE.REVENDA
                                                                    and C.CONTATO = ATENDE.CONTATO) = T.CLIENTE
                                                            and T.EMPRESA = FTI.EMPRESA
                                                            and T.REVENDA = FTI.REVENDA
                                                            and T.TITULO = FTI.TITULO
                                                            and T.DUPLICATA = FTI.DUPLICATA
                                                            and T.CLIENTE = FTI.CLIENTE
                                                            and T.TIPO = FTI.TIPO
                                                            and F.ORIGEM = 'P'
                                                            and C.CONTATO not in (select FMC.CONTATO
                                                                from FAT_MOVIMENTO_CAPA FMC
                                                                where FMC.EMPRESA = C.EMPRESA
                                                                    and FMC.REVENDA = C.REVENDA
                                                                    and FMC.CONTATO = C.CONTATO
                                                                    and FMC.STATUS = 'C')
                                                            and  C.SITUACAO = 'A'  ),0)
                                        - coalesce((select sum(F.VALOR) VAL_COMPROMETIDO
                                                            from OFI_FORMA_PAGAMENTO_OS F, FIN_TITULO T, OFI_ORDEM_SERVICO OS, CAC_CONTATO CC
                                                            where T.EMPRESA = F.EMPRESA
                                                                and T.REVENDA = F.REVENDA_TITULO
                                                                and T.TITULO = F.TITULO
                                                                and T.DUPLICATA = F.DUPLICATA
                                                                and T.EMPRESA = FTI.EMPRESA
                                                                and T.TITULO = FTI.TITULO
                                                                and T.DUPLICATA = FTI.DUPLICATA
                                                                and T.CLIENTE = FTI.CLIENTE
                                                                and T.TIPO = FTI.TIPO
                                                                and OS.REVENDA = F.REVENDA
                                                                and OS.EMPRESA = F.EMPRESA
                                                                and OS.NRO_OS = F.NRO_OS
                                                                and CC.EMPRESA = F.EMPRESA
                                                                and CC.REVENDA = F.REVENDA
                                                                and CC.CONTATO = OS.CONTATO
                                                                and F.CLIENTE_TITULO = T.CLIENTE
                                                                and F.ORIGEM = 'G'
                                                                and CC.CONTATO not in (select C.CONTATO from CAC_CONTATO C, OFI_FORMA_PAGAMENTO F, FIN_TITULO T2
                                                            where C.EMPRESA = F.EMPRESA
                                                                and C.REVENDA = F.REVENDA
                                                                and C.CONTATO = F.CONTATO
                                                                and F.EMPRESA = T2.EMPRESA
                                                                and F.REVENDA_TITULO = T2.REVENDA
                                                                and F.TITULO = T2.TITULO
                                                                and F.DUPLICATA = T2.DUPLICATA
                                                                and (select case when f.CLIENTE_TITULO is not null
                                                                        then f.CLIENTE_TITULO
                                                                        else case when ATENDE.CLIENTE_FATURAMENTO is not null
                                                                            then  ATENDE.CLIENTE_FATURAMENTO
                                                                            else C.CLIENTE
                                                                        end
                                                                    end CLIENTE
                                                                    from OFI_ATENDIMENTO ATENDE
                                                                    where C.EMPRESA = ATENDE.EMPRESA
                                                                        and C.REVENDA = ATENDE.REVENDA
                                                                        and C.CONTATO = ATENDE.CONTATO) = T2.CLIENTE
                                                                and T2.EMPRESA = T.EMPRESA
                                                                and T2.REVENDA = T.REVENDA
                                                                and T2.TITULO = T.TITULO
                                                                and T2.DUPLICATA = T.DUPLICATA
                                                                and T2.CLIENTE = T.CLIENTE
                                                                and T2.TIPO = 'AD'
                                                                and F.ORIGEM = 'P'
                                                                and C.CONTATO not in (select FMC.CONTATO
                                                                    from FAT_MOVIMENTO_CAPA FMC
                                                                    where FMC.EMPRESA = C.EMPRESA
                                                                        and FMC.REVENDA = C.REVENDA
                                                                        and FMC.CONTATO = C.CONTATO
                                                                        and FMC.STATUS = 'C')
                                                                and  C.SITUACAO = 'A')
                                                                and CC.SITUACAO = 'A'
                                                                and OS.SITUACAO_OS NOT IN ('7', '9')
                                                                and NOT EXISTS (select FTP.NRO_PAGAMENTO
                                                                    from FIN_TITULO_PAGAMENTO FTP
                                                                    inner join (select EMPRESA, REVENDA, OPERACAO, CONTATO from FAT_MOVIMENTO_CAPA
                                                                        where STATUS = 'F') FMC on (FMC.EMPRESA = FTP.EMPRESA and
                                                                            FMC.REVENDA = FTP.REVENDA_PAGAMENTO and
                                                                            FMC.OPERACAO = FTP.OPERACAO)
                                                                    where FTP.EMPRESA = T.EMPRESA
                                                                    and FTP.REVENDA = T.REVENDA
                                                                    and FTP.TITULO = T.TITULO
                                                                    and FTP.DUPLICATA = T.DUPLICATA
                                                                    and FTP.CLIENTE = T.CLIENTE
                                                                    and FTP.TIPO = T.TIPO
                                                                    and FMC.CONTATO = CC.CONTATO) ),0)) > 0";

            // As in the non-paged method, the revenda filter is appended only when advances from
            // other revendas are not allowed. The text ends inside the WHERE clause, so each
            // appended AND narrows the balance filter above.
            FormasPagamentoModulo formasPagamentoModulo = new();

            //Caso o CanalOrigemConfigurado seje o de Adiantamento e venda de peça de outra revenda devo efetuar a lógica abaixo
            if (!formasPagamentoModulo.UsaADOutrasRevendas(item.DadosAdicionais.Empresa, item.DadosAdicionais.Revenda, null))
                sqlFrom += " AND FTI.REVENDA = :Revenda";

            // The origin rule uses the same parameter as the non-paged method, read for the
            // request's company and revenda.
            sql = "select USA_ADIANTAMENTO_IGUAL_PAG from FIN_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

            // Only 'S' turns the rule on. The condition's origin is fetched only in that case,
            // which avoids a query otherwise.
            if (DbContext.ObterScalar<char?>(sql, new { item.DadosAdicionais.Empresa, item.DadosAdicionais.Revenda }).GetValueOrDefault('N') == 'S')
            {
                sql = "SELECT ORIGEM FROM FAT_CONDICAO_PAGAMENTO WHERE EMPRESA = :Empresa and CONDICAO = :Condicao";
                dbObj = new { item.DadosAdicionais.Empresa, item.DadosAdicionais.CondicaoSelecionada.Condicao };
                // A condition without an origin gives -1 here.
                int origemCondPag = DbContext.ObterScalar<int?>(sql, dbObj).GetValueOrDefault(-1);

                // The int is written straight into the SQL. With -1 the filter becomes FTI.Origem
                // = -1, and titles with a null origin can never pass it.
                sqlFrom += $" AND FTI.Origem = {origemCondPag} ";
            }

            // The assembled FROM/WHERE text, the request and the " FTI.TITULO " fragment go to
            // SQLPaginacao. The page's rows come back in Registros.
            var sqlRetorno = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, ValorPagamentoRequest, AdiantamentoModel>(item, sqlFrom, true, " FTI.TITULO ");

            // Numero is recomputed from the page position rather than read from the query, so
            // numbering continues from one page to the next.
            sqlRetorno = ObtemNumeroDeRegistro(sqlRetorno, item.Pagina, item.ItensPorPagina);
            return sqlRetorno;
        }



        /// <summary>
        /// Runs the full ObterListaAdiantamentos, including every per-title balance query, and
        /// keeps only its flags, message and purchase value.
        /// </summary>
        public AdiantamentoResponseParametro ObterListaAdiantamentoParametros(ValorPagamentoRequest item)
        {
            AdiantamentoResponse ListaAdiantamento = ObterListaAdiantamentos(item);

            // ListaAdiantamento is not copied. Callers that need the rows must use one of the list
            // methods.
            return new AdiantamentoResponseParametro
            {
                ClienteEditavel = ListaAdiantamento.ClienteEditavel,
                MostrarMensagem = ListaAdiantamento.MostrarMensagem,
                ValorDaCompra = ListaAdiantamento.ValorDaCompra,
                MensagemErro = ListaAdiantamento.MensagemErro,
            };
        }

        /// <summary>
        /// Sums the amounts of one advance title that are tied up in open payment forms, from two
        /// sources. The first is origin 'P' forms in OFI_FORMA_PAGAMENTO; the second is origin 'G'
        /// forms in OFI_FORMA_PAGAMENTO_OS. Each sum is null when nothing matches and then counts
        /// as 0, so an untouched title returns 0. ObterListaAdiantamentos subtracts this total from
        /// the face value.
        /// </summary>
        public decimal ValorComprometido(int empresa, int revenda, int cliente, string duplicata, long titulo)
        {

            // This FROM/WHERE text is kept separate and gets its select list below. A form counts
            // only if all of these hold: its CONTADOR is not 9; its contact is active ('A') and
            // has an attendance with situation under 8; the attendance's CLIENTE_FATURAMENTO, or
            // else the contact's CLIENTE, equals the title's client; the contact has no
            // FAT_MOVIMENTO_CAPA row in status 'C'; and no payment of the title is linked to a
            // status 'F' movement of that contact.
            var sql = @$"from FIN_TITULO FTI
                            inner join (select EMPRESA,
                                            REVENDA,
                                            REVENDA_TITULO,
                                            TITULO,
                                            DUPLICATA,
                                            ORIGEM,
                                            CONTADOR,
                                            CONTATO,
                                            VALOR
                                        from OFI_FORMA_PAGAMENTO) OFP
                            on (OFP.EMPRESA = FTI.EMPRESA and OFP.REVENDA_TITULO = FTI.REVENDA and
                                OFP.TITULO = FTI.TITULO and OFP.DUPLICATA = FTI.DUPLICATA and
                                OFP.ORIGEM = 'P' and OFP.CONTADOR <> 9)
                            inner join (select EMPRESA, REVENDA, CONTATO, CLIENTE, SITUACAO
                                        from CAC_CONTATO) CCO
                            on (CCO.EMPRESA = OFP.EMPRESA and CCO.REVENDA = OFP.REVENDA and
                                CCO.CONTATO = OFP.CONTATO and CCO.SITUACAO = 'A')
                            inner join (select EMPRESA, REVENDA, CONTATO, SITUACAO from OFI_ATENDIMENTO) OAT
                            on (OAT.EMPRESA = CCO.EMPRESA and OAT.REVENDA = CCO.REVENDA and
                                OAT.CONTATO = CCO.CONTATO and OAT.SITUACAO < 8)
                            where FTI.EMPRESA = :Empresa
                            and FTI.REVENDA = :Revenda
                            and FTI.TITULO = :Titulo
                            and FTI.DUPLICATA = :Duplicata
                            and FTI.CLIENTE = :Cliente
                            and FTI.TIPO = 'AD'
                            and (select case
                                            when ATENDE.CLIENTE_FATURAMENTO is not null then
                                            ATENDE.CLIENTE_FATURAMENTO
                                            else
                                            CCO.CLIENTE
                                        end CLIENTE
                                    from OFI_ATENDIMENTO ATENDE
                                    where CCO.EMPRESA = ATENDE.EMPRESA
                                    and CCO.REVENDA = ATENDE.REVENDA
                                    and CCO.CONTATO = ATENDE.CONTATO) = FTI.CLIENTE
                            and CCO.CONTATO not in (select FMC.CONTATO
                                                        from FAT_MOVIMENTO_CAPA FMC
                                                    where FMC.EMPRESA = CCO.EMPRESA
                                                        and FMC.REVENDA = CCO.REVENDA
                                                        and FMC.CONTATO = CCO.CONTATO
                                                        and FMC.STATUS = 'C')
                            and not exists
                            (select FTP.NRO_PAGAMENTO
                                    from FIN_TITULO_PAGAMENTO FTP
                                    inner join (select EMPRESA, REVENDA, OPERACAO, CONTATO
                                                from FAT_MOVIMENTO_CAPA
                                                where STATUS = 'F') FMC
                                    on (FMC.EMPRESA = FTP.EMPRESA and
                                        FMC.REVENDA = FTP.REVENDA_PAGAMENTO and
                                        FMC.OPERACAO = FTP.OPERACAO)
                                    where FTP.EMPRESA = FTI.EMPRESA
                                    and FTP.REVENDA = FTI.REVENDA
                                    and FTP.TITULO = FTI.TITULO
                                    and FTP.DUPLICATA = FTI.DUPLICATA
                                    and FTP.CLIENTE = FTI.CLIENTE
                                    and FTP.TIPO = FTI.TIPO
                                    and FMC.CONTATO = OFP.CONTATO) ";

            // Putting sum(OFP.VALOR) in front turns the shared text into a query that returns a
            // single aggregate value.
            var x = $@"select sum(OFP.VALOR) VAL_COMPROMETIDO " + sql;
            // First part, the origin 'P' forms. A null sum becomes 0.
            decimal ValorComprometido = DbContext.ObterScalar<decimal?>(x, new { Empresa = empresa, Revenda = revenda, Cliente = cliente, Duplicata = duplicata, Titulo = titulo }).GetValueOrDefault(0);

            // Second part: origin 'G' service-order forms whose CLIENTE_TITULO equals the title's
            // client, with an active contact and an order situation other than 7 or 9. The NOT IN
            // drops any contact that already has a counted origin 'P' form on this title, so a
            // contact is not counted in both parts. The same check against payments on status 'F'
            // movements applies, keyed on the order's contact.
            x = @$"select SUM(F.VALOR) VAL_COMPROMETIDO
                       from OFI_FORMA_PAGAMENTO_OS F,
                            FIN_TITULO             T,
                            OFI_ORDEM_SERVICO      OS,
                            CAC_CONTATO            C
                      where T.EMPRESA = F.EMPRESA
                        and T.REVENDA = F.REVENDA_TITULO
                        and T.TITULO = F.TITULO
                        and T.DUPLICATA = F.DUPLICATA
                        and T.CLIENTE = :Cliente
                        and T.TIPO = 'AD'
                        and F.EMPRESA = :Empresa
                        and T.REVENDA = :Revenda
                        and F.TITULO = :Titulo
                        and F.DUPLICATA = :Duplicata
                        and OS.REVENDA = F.REVENDA
                        and OS.EMPRESA = F.EMPRESA
                        and OS.NRO_OS = F.NRO_OS
                        and C.EMPRESA = F.EMPRESA
                        and C.REVENDA = F.REVENDA
                        and C.CONTATO = OS.CONTATO
                        and F.CLIENTE_TITULO = T.CLIENTE
                        and F.ORIGEM = 'G'
                        and C.CONTATO not in
                            (select C1.CONTATO
                                from CAC_CONTATO C1, OFI_FORMA_PAGAMENTO F, FIN_TITULO T
                                where C1.EMPRESA = F.EMPRESA
                                and C1.REVENDA = F.REVENDA
                                and C1.CONTATO = F.CONTATO
                                and C1.EMPRESA = C.EMPRESA
                                and C1.REVENDA = C.REVENDA
                                and C1.CONTATO = C.CONTATO
                                and F.EMPRESA = T.EMPRESA
                                and F.REVENDA_TITULO = T.REVENDA
                                and F.TITULO = T.TITULO
                                and F.DUPLICATA = T.DUPLICATA
                                and (select case
                                                when ATENDE.CLIENTE_FATURAMENTO is not null then
                                                ATENDE.CLIENTE_FATURAMENTO
                                                else
                                                C1.CLIENTE
                                            end CLIENTE
                                        from OFI_ATENDIMENTO ATENDE
                                        where C1.EMPRESA = ATENDE.EMPRESA
                                        and C1.REVENDA = ATENDE.REVENDA
                                        and C1.CONTATO = ATENDE.CONTATO) = T.CLIENTE
                                and T.EMPRESA = :Empresa
                                and T.REVENDA = :Revenda
                                and T.TITULO = :Titulo
                                and T.DUPLICATA = :Duplicata
                                and T.CLIENTE = :Cliente
                                and T.TIPO = 'AD'
                                and F.ORIGEM = 'P'
                                and F.CONTADOR <> 9
                                and C1.CONTATO not in
                                    (select FMC.CONTATO
                                        from FAT_MOVIMENTO_CAPA FMC
                                        where FMC.EMPRESA = C1.EMPRESA
                                        and FMC.REVENDA = C1.REVENDA
                                        and FMC.CONTATO = C1.CONTATO
                                        and FMC.STATUS = 'C')
                                and C.SITUACAO = 'A')
                        and C.SITUACAO = 'A'
                        and OS.SITUACAO_OS NOT IN ('7', '9')
                        and not exists
                        (select FTP.NRO_PAGAMENTO
                                from FIN_TITULO_PAGAMENTO FTP
                                inner join (select EMPRESA, REVENDA, OPERACAO, CONTATO
                                            from FAT_MOVIMENTO_CAPA
                                            where STATUS = 'F') FMC
                                on (FMC.EMPRESA = FTP.EMPRESA and
                                    FMC.REVENDA = FTP.REVENDA_PAGAMENTO and
                                    FMC.OPERACAO = FTP.OPERACAO)
                                where FTP.EMPRESA = T.EMPRESA
                                and FTP.REVENDA = T.REVENDA
                                and FTP.TITULO = T.TITULO
                                and FTP.DUPLICATA = T.DUPLICATA
                                and FTP.CLIENTE = T.CLIENTE
                                and FTP.TIPO = T.TIPO
                                and FMC.CONTATO = C.CONTATO)";

            // Again, a null sum becomes 0.
            decimal valorComprometido2 = DbContext.ObterScalar<decimal?>(x, new { Empresa = empresa, Revenda = revenda, Cliente = cliente, Duplicata = duplicata, Titulo = titulo }).GetValueOrDefault(0);

            // Example: 150 in origin 'P' forms and 50 in origin 'G' forms give 200. With neither,
            // the result is 0.
            return ValorComprometido + valorComprometido2;

        }

        /// <summary>
        /// Follows the structure of ValorComprometido: an origin 'P' form sum plus an origin 'G'
        /// service-order-form sum, each null result counted as 0. Here each query is written out in
        /// full instead of sharing a FROM clause.
        /// </summary>
        public decimal ValorComprometido2(int empresa, int revenda, int cliente, string duplicata, long titulo)
        {
            // First part: origin 'P' forms for the title, with the contact, attendance-situation
            // and movement checks written inline.
            var sql = @$"select sum(OFP.VALOR) VAL_COMPROMETIDO
                          from FIN_TITULO FTI
                         inner join (select EMPRESA,
                                            REVENDA,
                                            REVENDA_TITULO,
                                            TITULO,
                                            DUPLICATA,
                                            ORIGEM,
                                            CONTADOR,
                                            CONTATO,
                                            VALOR
                                       from OFI_FORMA_PAGAMENTO) OFP
                            on (OFP.EMPRESA = FTI.EMPRESA and OFP.REVENDA_TITULO = FTI.REVENDA and
                               OFP.TITULO = FTI.TITULO and OFP.DUPLICATA = FTI.DUPLICATA and
                               OFP.ORIGEM = 'P' and OFP.CONTADOR <> 9)
                         inner join (select EMPRESA, REVENDA, CONTATO, CLIENTE, SITUACAO
                                       from CAC_CONTATO) CCO
                            on (CCO.EMPRESA = OFP.EMPRESA and CCO.REVENDA = OFP.REVENDA and
                               CCO.CONTATO = OFP.CONTATO and CCO.SITUACAO = 'A')
                         inner join (select EMPRESA, REVENDA, CONTATO, SITUACAO from OFI_ATENDIMENTO) OAT
                            on (OAT.EMPRESA = CCO.EMPRESA and OAT.REVENDA = CCO.REVENDA and
                               OAT.CONTATO = CCO.CONTATO and OAT.SITUACAO < 8)
                         where FTI.EMPRESA = :Empresa
                           and FTI.REVENDA = :Revenda
                           and FTI.TITULO = :Titulo
                           and FTI.DUPLICATA = :Duplicata
                           and FTI.CLIENTE = :Cliente
                           and FTI.TIPO = 'AD'
                           and (select case
                                         when ATENDE.CLIENTE_FATURAMENTO is not null then
                                          ATENDE.CLIENTE_FATURAMENTO
                                         else
                                          CCO.CLIENTE
                                       end CLIENTE
                                  from OFI_ATENDIMENTO ATENDE
                                 where CCO.EMPRESA = ATENDE.EMPRESA
                                   and CCO.REVENDA = ATENDE.REVENDA
                                   and CCO.CONTATO = ATENDE.CONTATO) = FTI.CLIENTE
                           and CCO.CONTATO not in (select FMC.CONTATO
                                                     from FAT_MOVIMENTO_CAPA FMC
                                                    where FMC.EMPRESA = CCO.EMPRESA
                                                      and FMC.REVENDA = CCO.REVENDA
                                                      and FMC.CONTATO = CCO.CONTATO
                                                      and FMC.STATUS = 'C')
                           and not exists
                         (select FTP.NRO_PAGAMENTO
                                  from FIN_TITULO_PAGAMENTO FTP
                                 inner join (select EMPRESA, REVENDA, OPERACAO, CONTATO
                                              from FAT_MOVIMENTO_CAPA
                                             where STATUS = 'F') FMC
                                    on (FMC.EMPRESA = FTP.EMPRESA and
                                       FMC.REVENDA = FTP.REVENDA_PAGAMENTO and
                                       FMC.OPERACAO = FTP.OPERACAO)
                                 where FTP.EMPRESA = FTI.EMPRESA
                                   and FTP.REVENDA = FTI.REVENDA
                                   and FTP.TITULO = FTI.TITULO
                                   and FTP.DUPLICATA = FTI.DUPLICATA
                                   and FTP.CLIENTE = FTI.CLIENTE
                                   and FTP.TIPO = FTI.TIPO
                                   and FMC.CONTATO = OFP.CONTATO)";



            // When no form matches, the sum is null and counts as 0.
            decimal valorComprometido = DbContext.ObterScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, Cliente = cliente, Duplicata = duplicata, Titulo = titulo }).GetValueOrDefault(0);


            // Second part: origin 'G' service-order forms for the same title, excluding contacts
            // already counted in the first part. The whole query sits in one long string with
            // mixed-case identifiers.
            sql = @$"select sum(F.VALOR) VAL_COMPROMETIDO from OFI_FORMA_PAGAMENTO_OS F, FIN_TITULO T, OFI_ORDEM_SERVICO OS , CAC_CONTATO C where T.EMPRESA = F.EMPRESA and T.REVENDA = F.REVENDA_TITULO and T.TITULO = F.TITULO and T.DUPLICATA = F.DUPLICATA and T.CLIENTE = :Cliente
                    and T.TIPO = 'AD' and F.EMPRESA = :Empresa and T.REVENDA = :Revenda and F.TITULO = :Titulo and F.DUPLICATA = :Duplicata and OS.REVENDA = F.REVENDA and OS.EMPRESA = F.EMPRESA and OS.NRO_OS = F.NRO_OS and C.EMPRESA = F.EMPRESA and C.REVENDA = F.REVENDA and C.CONTATO = OS.CONTATO
                    and F.CLIENTE_TITULO = T.CLIENTE and F.ORIGEM = 'G' and C.CONTATO not in ( select C1.CONTATO from CAC_CONTATO C1, OFI_FORMA_PAGAMENTO F, FIN_TITULO T where C1.EMPRESA = F.EMPRESA and C1.REVENDA = F.REVENDA and C1.CONTATO = F.CONTATO and C1.EMPRESA = C.EMPRESA
                    and C1.REVENDA = C.REVENDA and C1.CONTATO = C.CONTATO and F.EMPRESA = T.EMPRESA and F.REVENDA_TITULO = T.REVENDA and F.TITULO = T.TITULO and F.DUPLICATA = T.DUPLICATA and (select case when ATENDE.CLIENTE_FATURAMENTO is not null then
                    ATENDE.cliente_faturamento ELSE c1.cliente END cliente FROM ofi_atendimento atende WHERE c1.empresa = atende.empresa AND c1.revenda = atende.revenda AND c1.contato = atende.contato) = t.cliente AND t.empresa = :Empresa AND 
                    t.revenda = :Revenda AND t.titulo = :Titulo AND t.duplicata = :Duplicata AND t.cliente = :Cliente AND t.tipo = 'AD' AND f.origem = 'P' AND f.contador <> 9 AND c1.contato NOT IN (SELECT fmc.contato FROM fat_movimento_capa fmc
                    WHERE  fmc.empresa = c1.empresa AND fmc.revenda = c1.revenda AND fmc.contato = c1.contato AND fmc.status = 'C') AND c.situacao = 'A' ) and C.SITUACAO = 'A' and OS.SITUACAO_OS NOT IN ('7','9') and not exists (select FTP.NRO_PAGAMENTO  from FIN_TITULO_PAGAMENTO FTP inner join 
                    (select EMPRESA, REVENDA, OPERACAO, CONTATO from FAT_MOVIMENTO_CAPA where STATUS = 'f') FMC on (FMC.EMPRESA = FTP.EMPRESA and FMC.REVENDA = FTP.REVENDA_PAGAMENTO and FMC.OPERACAO = FTP.OPERACAO) where FTP.EMPRESA = T.EMPRESA and FTP.REVENDA = T.REVENDA and FTP.TITULO = T.TITULO and FTP.DUPLICATA = T.DUPLICATA and FTP.CLIENTE = T.CLIENTE  
                    and FTP.TIPO = T.TIPO and FMC.CONTATO = C.CONTATO)";

            // A missing sum again counts as 0 before the two parts are added.
            decimal valorComprometido2 = DbContext.ObterScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, Cliente = cliente, Duplicata = duplicata, Titulo = titulo }).GetValueOrDefault(0);

            return valorComprometido + valorComprometido2;
        }

        /// <summary>
        /// Totals VAL_PAGAMENTO from FIN_TITULO_PAGAMENTO for one advance title, matched on
        /// company, revenda, title, duplicate and client. The result feeds the remaining-balance
        /// subtraction in ObterListaAdiantamentos.
        /// </summary>
        public decimal ValorPagoTitulo(int empresa, int revenda, long contato, int cliente, string duplicata, long titulo)
        {
            // Only rows of type 'AD' are summed, matching the title type the list queries select.
            var sql = @"select sum(VAL_PAGAMENTO) from FIN_TITULO_PAGAMENTO where EMPRESA = :Empresa and REVENDA = :Revenda and TITULO = :Titulo and DUPLICATA = :Duplicata and CLIENTE = :Cliente and TIPO = 'AD'";

            // When there are no payment rows the sum is null and 0 is returned, so a new advance
            // keeps its full face value.
            decimal ValorPagoTitulo = DbContext.ObterScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato, Cliente = cliente, Duplicata = duplicata, Titulo = titulo }).GetValueOrDefault(0);

            return ValorPagoTitulo;
        }


        /// <summary>
        /// Overwrites Numero on every record of the page with its absolute position across all
        /// pages, then returns the same result object.
        /// </summary>
        private SQLPaginacaoResultado<AdiantamentoModel> ObtemNumeroDeRegistro(SQLPaginacaoResultado<AdiantamentoModel> dados, int pagina, int itemPorPagina)
        {
            // Page 3 with 20 items per page starts at 40, so its rows become 41 to 60. A pagina of
            // 0 or less starts at 0, so numbering begins at 1.
            int indice = pagina > 0 ? (pagina - 1) * itemPorPagina : 0;

            foreach (var item in dados.Registros)
            {
                // Incrementing before the assignment makes the numbering 1-based.
                indice++;
                item.Numero = indice;
            }

            // The object passed in is changed in place and returned; no copy is made.
            return dados;
        }
    }
}
