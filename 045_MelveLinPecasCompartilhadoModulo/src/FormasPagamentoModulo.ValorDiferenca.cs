/*
 * Works out how much of a sale identified by empresa, revenda and contato is still unpaid, and
 * provides the lookups this depends on. CalculaValorDiferenca picks a total according to the
 * origin code. It then subtracts one of two things: the payment forms already chosen plus any
 * franquia, or, when an advance exists, the advance together with the advance-title amounts
 * already paid, used in vehicle payments and committed to other payment forms. ObterValorDiferenca
 * is an entry point that, given only a service order number, first fills in the contact, client
 * and desonerated ICMS flag. The three advance-title queries each call UsaADOutrasRevendas to
 * decide whether to restrict titles to the current revenda. The remaining methods read client
 * defaults and the PAC flag, and reject a repeated payment condition.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data.Common;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
    {
        public int RetornarClientePadraoNF(int empresa, int revenda, long contato, DbTransaction transaction = null)
        {
            string sql = @"SELECT op.CLIENTE_OS_INTERNA  from OFI_PARAMETRO op where op.EMPRESA = :Empresa and op.REVENDA = :Revenda";

            // Reads the internal-order client configured for the empresa/revenda; a missing
            // parameter row or a null column comes back as 0.
            return DbContext.ExecuteScalar<int?>(sql, new { Empresa = empresa, Revenda = revenda }, transaction).GetValueOrDefault();
        }

        public SelRegistro SelRegistroClientes(int empresa, int revenda, long contato, DbTransaction transaction = null)
        {
            // The client already chosen for invoice emission on this attendance is used as the
            // preselected key, so the list opens on it; 0 or no value means nothing is
            // preselected.
            OfiAtendimento ofiAtendimentoModel = ofiAtendimentoModulo.ObterAtendimento(empresa, revenda, contato, transaction);
            int idCliente = ofiAtendimentoModel.ClienteEmissaoNf.HasValue ? ofiAtendimentoModel.ClienteEmissaoNf.Value: 0;

            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[2] { "Código", "Nome" },
                fCommandText = $@"SELECT FC.CLIENTE, FC.NOME FROM FAT_CLIENTE FC WHERE FC.EMPRESA_ORIGEM = {empresa} AND FC.REVENDA_ORIGEM = {revenda} order by FC.CLIENTE",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = idCliente > 0 ? idCliente.ToString() : null,
                fCaption = "Selecione um Cliente"
            };
            // execute() is called here, so the caller receives the object after it has run with
            // this configuration, not just the configuration.
            selRegistro.execute();
            return selRegistro;
        }

        public int RetornarClienteNF(int empresa, int revenda, long contato, DbTransaction transaction = null) 
        {
            string sql = @"SELECT CLIENTE_EMISSAO_NF FROM OFI_ATENDIMENTO OA WHERE OA.EMPRESA = :Empresa AND OA.REVENDA = :Revenda AND OA.CONTATO = :Contato ";

            // Reads the invoice client stored on the attendance row that matches all three keys.
            return DbContext.ObterScalar<int>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato }, transaction);
        }

        public bool RequisitarNumeroPac(int empresa, int condicao)
        {
            string sql = @"SELECT REQUISITAR_NRO_PAC from FAT_CONDICAO_PAGAMENTO where EMPRESA  = :Empresa and CONDICAO = :Condicao";

            // A missing row or null flag becomes 'N', so only an explicit 'S' returns true.
            return DbContext.ExecuteScalar<char?>(sql, new { Empresa = empresa, Condicao = condicao }).GetValueOrDefault('N') == 'S';
        }

        public void VerificaCondicaoRepetida(int empresa, int revenda, long contato, int condicao, char origem)
        {
            string sql = "SELECT CONTADOR FROM OFI_FORMA_PAGAMENTO WHERE EMPRESA = :Empresa and Revenda = :Revenda and CONDICAO = :Condicao and CONTATO = :Contato and ORIGEM = :Origem";

            // Looks for a payment-form row with the same condition and origin on the same contact.
            int? retorno = DbContext.ExecuteScalar<int?>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato, Condicao = condicao, Origem = origem });

            // Throws only when such a row exists and its CONTADOR is not null; otherwise the
            // method returns with no effect.
            if (retorno.HasValue)
            { throw new BeltaroException("Condição de pagamento já informada, por favor selecione outra condição de pagamento."); }

        }

        public InformacoesPagamentoModel CalculaValorDiferenca(DadosCondicoesPagamentoModel dados, DbTransaction transaction = null, IOfiOrcamentoServico ofiOrcamentoServico = null)
        {
            // Impostos starts as an empty result, so origins that do not compute taxes still
            // return a non-null tax object.
            var retorno = new InformacoesPagamentoModel { Impostos = new DadosImpostosFechamentoOSResult() };

            decimal total = 0;
            decimal franquia = 0;
            // Any origin code not listed leaves total and franquia at 0, so the difference is
            // driven only by payments or advance amounts.
            switch (dados.CodigoOrigem)
            {
                case (int)EnumOrigemServico.Estoque:
                case (int)EnumOrigemServico.Notas:
                case (int)EnumOrigemServico.Att_Extrato:
                case (int)EnumOrigemServico.Compras_Avulsas:
                case (int)EnumOrigemServico.Att_Extrato_Nota:
                case (int)EnumOrigemServico.Att_Extrato_Financeiro:
                    {
                        // For these stock, note, statement and loose-purchase origins, the total
                        // is the Valor from the counter module's profitability-and-total call,
                        // converted to decimal.
                        total = Convert.ToDecimal(atendimentoBalcaoModulo.RetornaValorRentabilidadeETotal(dados.Empresa, dados.Revenda, dados.Contato,
                        dados.ConsiderarCustoFinanceiro, dados.SomaIcmsNormalEmNotaPecaImportada).Valor);
                        break;
                    }
                case (int)EnumOrigemServico.OrdemServico:
                    {

                        // Taxes must be calculated before the OS total is read. TipoServicoOS[0]
                        // requires a non-empty service type string.
                        retorno.Impostos = CalcularValoresDeImpostos(dados.Empresa, dados.Revenda, dados.NroOs.GetValueOrDefault(), dados.Contato,
                                                                                 dados.TipoServicoOS[0], dados.Usuario, dados.Cliente, dados.DescontarValorICMSDesoneradoNota, dados.NroSolicitacao,
                                                                                 dados.ScaContratoManutencao,
                                                                                 transaction);

                        total = ofiOrdemServicoModulo.ValorTotalOSPorTipo(dados.Empresa, dados.Revenda, dados.Contato, dados.NroOs.GetValueOrDefault(), dados.TipoServicoOS[0], dados.AplicaValorFranquia).ValorTotal;
                        // Franquia is only fetched for service types other than "F" and for a real
                        // OS number. For example, type "C" with NroOs 15 reads it, while type "F"
                        // or NroOs 0 leaves it at 0.
                        if (dados.TipoServicoOS != "F" && dados.NroOs > 0)
                        {
                            franquia = ofiOrdemServicoModulo.ValorTotalFraquiaItensOS(dados.Empresa, dados.Revenda, dados.NroOs.GetValueOrDefault(0));
                        }
                        break;
                    }
                case (int)EnumOrigemServico.Orcamento:
                    {
                        // The budget service comes from the optional parameter and must be
                        // supplied for this origin; every budget line's Total is added.
                        foreach (var item in ofiOrcamentoServico.ObterDadosOrcamento(dados.Empresa, dados.Revenda, dados.Contato, true))
                        {
                            total += item.Total;
                        }
                        break;
                    }
                case (int)EnumOrigemServico.Contrato_Revisao:
                    {
                        // A new budget module bound to the same DbContext returns the total by
                        // contact, inside the given transaction.
                        total = new OfiOrcamentoModulo(DbContext).ValorTotalOrcamentoPorContato(dados.Empresa, dados.Revenda, dados.Contato, transaction).ValorTotal;
                        break;
                    }
                case (int)EnumOrigemServico.ContratoManutencao:
                    {
                        // Same flow as the service-order case, but the tax calculation is given
                        // only the base arguments, without solicitation number,
                        // maintenance-contract flag or transaction.
                        retorno.Impostos = CalcularValoresDeImpostos(dados.Empresa, dados.Revenda, dados.NroOs.GetValueOrDefault(0), dados.Contato,
                                                                                 dados.TipoServicoOS[0], dados.Usuario, dados.Cliente, dados.DescontarValorICMSDesoneradoNota);

                        total = ofiOrdemServicoModulo.ValorTotalOSPorTipo(dados.Empresa, dados.Revenda, dados.Contato, dados.NroOs.GetValueOrDefault(), dados.TipoServicoOS[0], dados.AplicaValorFranquia).ValorTotal;
                        if (dados.TipoServicoOS != "F" && dados.NroOs > 0)
                        {
                            franquia = ofiOrdemServicoModulo.ValorTotalFraquiaItensOS(dados.Empresa, dados.Revenda, dados.NroOs.GetValueOrDefault(0));
                        }
                        break;
                    }
                case (int)EnumOrigemServico.Cotacao_Externa:
                case (int)EnumOrigemServico.Consignacoes:
                    {
                        // For external quotations and consignments the caller's purchase value is
                        // the total; ValorCompra must have a value here.
                        total = Convert.ToDecimal(dados.ValorCompra.Value);
                        break;
                    }
            }

            retorno.Total = total;
            // Pagamentos is always filled, even when the advance branch below ignores it.
            retorno.Pagamentos = ValorPagamentosSelecionados(dados, transaction);
            retorno.Franquia = franquia;

            // Any positive advance switches to the advance-based formula.
            var valorAd = VerificaSePossuiAdiantamento(dados, transaction);
            if (valorAd > 0)
            {
                // Example: total 1000, advance 600, paid on titles 100, used in vehicle payments
                // 50, committed 150 gives 1000 - 600 - 100 - 50 - 150 = 100. Pagamentos and
                // franquia are not subtracted in this branch. The used amount is read with origem
                // 0, so no negotiation join, title-status filter, duplicata filter or titulo
                // filter is applied.
                retorno.Diferenca = (total - valorAd - ValorPagoTitulo(dados.Empresa, dados.Revenda, dados.Contato, dados.Cliente, transaction) - ValorUtilizadoTitulo(dados.Empresa, dados.Revenda, dados.Cliente, 0, null, null, transaction) - ValorComprometido(dados.Empresa, dados.Revenda, dados.Cliente, transaction));
            }
            else
            {
                // Example: total 1000, payments chosen 300, franquia 200 gives 500 still open. A
                // negative result means more was entered than the total.
                retorno.Diferenca = total - retorno.Pagamentos - franquia;
            }

            return retorno;
        }

        private DadosImpostosFechamentoOSResult CalcularValoresDeImpostos(int empresa, int revenda, int nroOs, long contato,
                                                                 char tipoServicoOs, int usuario, int cliente, char? descontarValorICMSDesoneradoNota,
                                                                 int? nroSolicitacao = null, char? scaContratoManutencao = null,
                                                                 DbTransaction transaction = null)
        {
            // The closing module keeps state between calls, so it has to be initialised with this
            // request before CalculaImpostosFechamentoOs, which takes no arguments. The same
            // client fills all four client fields of the request.
            this.processaFechamentoOsModulo.InicializaProcessosFechamentoOs(new ProcessaFechamentoOsRequest
            {
                Empresa = empresa,
                Revenda = revenda,
                NroOs = nroOs,
                Contato = contato,
                TipoServicoOs = tipoServicoOs,
                Usuario = usuario,
                ClienteNf = cliente,
                ClienteNfSer = cliente,
                ClienteFaturamento = cliente,
                ClienteFaturamentoServico = cliente,
                DescontarValorICMSDesoneradoNota = descontarValorICMSDesoneradoNota,
                NroSolicitacao = nroSolicitacao,
                ScaContratoManutencao = scaContratoManutencao
            }, transaction);

            // Works on whatever was set by the initialisation just above.
            var impostos = this.processaFechamentoOsModulo.CalculaImpostosFechamentoOs();

            //HACK: Remove-se a comissao do result pois isso podera gerar um erro caso
            //o mesmo objeto seja utilizado em outra operacao da chamada do metodo acima
            //contendo um valor DIFERENTE de comissao
            return new DadosImpostosFechamentoOSResult
            {
                ValIpi = impostos.ValIpi,
                ValIssRetido = impostos.ValIssRetido,
                ValIcmsComoDesconto = impostos.ValIcmsComoDesconto,
                ValInssRetido = impostos.ValInssRetido,
                ValPcc = impostos.ValPcc,
                ValFcpSt = impostos.ValFcpSt,
                ValIcmsRetido = impostos.ValIcmsRetido,
                ValIrReinf = impostos.ValIrReinf
            };
        }

        public decimal ValorPagamentosSelecionados(DadosCondicoesPagamentoModel dados, DbTransaction transaction = null)
        {
            // For service type "F" with an OS number, the payments come from the OS payment table
            // instead of the contact-based table.
            if (dados.TipoServicoOS == "F" && dados.NroOs > 0)
                return ValorPagamentosSelecionadosOs(dados.Empresa, dados.Revenda, dados.NroOs.Value, dados.TipoServicoOS, transaction);

            // Sums only origin 'P' payment forms of the contact.
            string sql = "select SUM(VALOR) from OFI_FORMA_PAGAMENTO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and ORIGEM = 'P'";
            return DbContext.ExecuteScalar<decimal>(sql, new { Empresa = dados.Empresa, Revenda = dados.Revenda, Contato = dados.Contato }, transaction);
        }

        public decimal ValorPagamentosSelecionadosOs(int empresa, int revenda, long nroOs, string tipoServicoOs, DbTransaction transaction = null)
        {
            // Sums origin 'G' payment forms of one OS and service type.
            string sql = @"SELECT SUM(OFPO.VALOR) Valor
                          FROM OFI_FORMA_PAGAMENTO_OS OFPO
                         where OFPO.ORIGEM = 'G'
                           and OFPO.TIPO_SERVICO_OS = :TipoServicoOs
                           and OFPO.EMPRESA = :Empresa
                           and OFPO.REVENDA = :Revenda
                           and OFPO.NRO_OS = :NroOs ".Replace("\r\n", "");

            // Line breaks are removed from the verbatim text; the indentation spaces remain and
            // keep the SQL keywords separated.
            return DbContext.ExecuteScalar<decimal>(sql, new { TipoServicoOs = tipoServicoOs, Empresa = empresa, Revenda = revenda, NroOs = nroOs }, transaction);
        }

        public decimal ObterValorDiferenca(DadosCondicoesPagamentoModel dados, DbTransaction transaction = null)
        {
            // Only when no contact is given but an OS number is, the model is completed in place,
            // so the caller's object is changed. The contact has to be set first, because the two
            // lookups below read dados.Contato.
            if (dados.Contato == 0 && dados.NroOs > 0)
            {
                dados.Contato = AchaContatoDaOrdemDeServico(dados, transaction);
                dados.Cliente = new ClienteAtendimentoModulo().ObtemClienteFaturamento(dados, dados.TipoServicoOS[0]).Cliente;
                // If the revenda flag is null or 'N', the result is 'S' without a further query.
                // Otherwise the per-contact flag from the additional invoice data is used,
                // defaulting to 'N'.
                char? naoDescontarIcmsDesonerado = this.ObterNaodescontarIcmsdesonerado(dados.Empresa, dados.Revenda).GetValueOrDefault('N') == 'N' ?
                'S' : this.ObterDescontarIcmsDesonerado(dados.Empresa, dados.Revenda, dados.Contato, dados.TipoServicoOS[0]);
                dados.DescontarValorICMSDesoneradoNota = naoDescontarIcmsDesonerado;
            }
            
            var resultado = CalculaValorDiferenca(dados, transaction);
            return resultado != null ? resultado.Diferenca : 0;
        }


        /// <summary>
        /// Obter o NAODESCONTAR_ICMSDESONERADO da Revenda
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <returns>NAODESCONTAR_ICMSDESONERADO</returns>
        private char? ObterNaodescontarIcmsdesonerado(int empresa, int revenda)
        {
            string query = $@"SELECT NAODESCONTAR_ICMSDESONERADO FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda";

            // The anonymous object's property names match the :empresa and :revenda placeholders.
            // No transaction is passed, and a missing row gives null.
            return DbContext.ExecuteScalar<char?>(query, new { empresa, revenda });
        }

        /// <summary>
        /// Obter o DESCONTAR_ICMS_DESONERADO Da tabela FAT_DADO_ADICIONAL
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="contato">Contato</param>
        /// <param name="tipoServicoOs">tipoServicoOS</param>
        /// <returns>DESCONTAR_ICMS_DESONERADO</returns>
        private char ObterDescontarIcmsDesonerado(int empresa, int revenda, long contato, char tipoServicoOs)
        {
            string query = $@" select DESCONTAR_ICMS_DESONERADO
                              from FAT_DADO_ADICIONAL
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and CONTATO = :contato
                               and ORIGEM = :tipoServicoOs ";

            // ORIGEM is compared with the one-character service type, and a missing row or null
            // flag becomes 'N'.
            return DbContext.ObterScalar<char?>(query, new { empresa, revenda, contato, tipoServicoOs }).GetValueOrDefault('N');
        }

        private long AchaContatoDaOrdemDeServico(DadosCondicoesPagamentoModel dados, DbTransaction transaction = null)
        {
            string sql = "SELECT CONTATO FROM OFI_ORDEM_SERVICO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND NRO_OS = :NroOs";
            // The whole model is the parameter object, so :Empresa, :Revenda and :NroOs bind to
            // its properties of the same names.
            return DbContext.ExecuteScalar<long>(sql, dados, transaction);
        }

        public decimal ValorPagoTitulo(int empresa, int revenda, long contato, int cliente, DbTransaction transaction = null)
        {
            // The query returns one row per advance title, and the rows are summed.
            string sql = @"select coalesce((select  sum(VAL_PAGAMENTO) from FIN_TITULO_PAGAMENTO where EMPRESA = TP.EMPRESA and REVENDA = TP.REVENDA and TITULO = TP.TITULO and DUPLICATA = TP.DUPLICATA and CLIENTE = TP.CLIENTE and TIPO = TP.TIPO), 0)
                         from FIN_TITULO TP where TP.EMPRESA = :Empresa and TP.CLIENTE = :Cliente and TP.TIPO = 'AD' and ((CONTRATO_REVISAO = 0) OR (CONTRATO_REVISAO > 0) and exists( select 1 from OFI_CONTRATO_REVISAO 
                         where CONTRATO = TP.CONTRATO_REVISAO and CLIENTE = TP.CLIENTE and CHASSI = (Select CHASSI from OFI_ATENDIMENTO where EMPRESA = TP.EMPRESA and REVENDA = TP.REVENDA and CONTATO = :Contato)))";

            // The revenda filter can be appended as plain text because the query ends on the outer
            // WHERE.
            if (!UsaADOutrasRevendas(empresa, revenda, transaction))
            {
                sql += " and TP.REVENDA = :Revenda";
            }

            // Null per-title values are skipped by Sum, and no titles gives 0.
            return DbContext.ObterListaScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato, Cliente = cliente }, transaction).Sum().GetValueOrDefault(0);
        }

        public decimal ValorUtilizadoTitulo(int empresa, int revenda, int cliente, int origem = 1, string duplicata = null, long? titulo = null, DbTransaction transaction = null)
        {
            // Opens a COALESCE subquery that sums the vehicle payments tied to each 'AD' title.
            // The joins and conditions below must be appended before the closing "), 0)".
            string sql = @"select COALESCE((select SUM(VP.VAL_PAGAMENTO) from VEI_PAGAMENTO VP INNER JOIN VEI_PROPOSTA PP ON (PP.EMPRESA  = VP.EMPRESA and PP.REVENDA  = VP.REVENDA and PP.PROPOSTA = VP.PROPOSTA)";

            // Origem 1 also requires a negotiation that was not rejected ('R'); any other origem
            // matches payments without the negotiation join.
            if (origem == 1)
            {
                sql += @" INNER JOIN VEI_NEGOCIACAO VN ON (VP.EMPRESA = VN.EMPRESA and VP.REVENDA = VN.REVENDA and VP.PROPOSTA = VN.PROPOSTA and VP.NEGOCIACAO = VN.NEGOCIACAO) where VP.EMPRESA = TP.EMPRESA
                         and VP.REVENDA_TITULO = TP.REVENDA and VP.TITULO = TP.TITULO and VP.DUPLICATA = TP.DUPLICATA and VP.CLIENTE = TP.CLIENTE and VP.TIPO = TP.TIPO and VN.APR_GERENCIAL NOT IN ('R') ";
            }
            else
            {
                sql += @" WHERE VP.EMPRESA   = TP.EMPRESA  AND VP.REVENDA_TITULO = TP.REVENDA AND VP.TITULO = TP.TITULO AND VP.DUPLICATA = TP.DUPLICATA AND VP.CLIENTE = TP.CLIENTE AND VP.TIPO = TP.TIPO";
            }

            // Every origem counts only payments in situation 'N' or 'A' whose proposal is not in
            // situation '7', '8' or '9'. This fragment closes the subquery and starts the outer
            // title query.
            sql += @" and VP.SITUACAO IN ('N', 'A') and PP.SITUACAO NOT IN ('7', '8', '9')), 0) from FIN_TITULO TP where TP.EMPRESA = :Empresa and TP.CLIENTE = :Cliente ";

            // Origem 1 leaves out titles with status 'PT' or 'CA'. Otherwise, a non-null duplicata
            // limits the titles to that duplicata.
            if (origem == 1)
            {
                sql += " and TP.STATUS not in ('PT', 'CA')";
            }
            else if (duplicata != null)
            {
                sql += " AND TP.DUPLICATA = :Duplicata";
            }

            sql += " and TP.TIPO = 'AD'";
            // Origem 2 is always restricted to the current revenda. Other origens are restricted
            // only when advances from other revendas are not allowed.
            if ((!UsaADOutrasRevendas(empresa, revenda, transaction)) || (origem == 2))
            {
                sql += " and TP.REVENDA = :Revenda";
            }

            if (origem == 2) 
            {
                // Only origem 2 narrows the result to one title, and it relies on titulo being
                // provided.
                sql += " AND TP.TITULO = :titulo ";
            }

            return DbContext.ObterListaScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, Cliente = cliente, Duplicata = duplicata, titulo = titulo }, transaction).Sum().GetValueOrDefault(0);
        }

        public decimal ValorComprometido(int empresa, int revenda, int cliente, DbTransaction transaction = null)
        {
            // First part: payment forms of any contact that point at an open advance title of this
            // client. The title's status must not be 'PT' or 'CA', and the contact linked to the
            // client must not be in situation 'F'.
            string sql = @"select SUM(F.VALOR) FROM OFI_FORMA_PAGAMENTO F where exists (select T.EMPRESA FROM FIN_TITULO T inner join CAC_CONTATO C on (C.CLIENTE = T.CLIENTE)
                         where T.EMPRESA = :Empresa and T.CLIENTE = :Cliente and T.TIPO = 'AD' and C.SITUACAO <> 'F' and T.STATUS not in ('PT', 'CA') and C.EMPRESA = F.EMPRESA
                         and C.REVENDA = F.REVENDA and C.CONTATO = F.CONTATO and F.EMPRESA = T.EMPRESA and F.REVENDA_TITULO = T.REVENDA and F.TITULO = T.TITULO and F.DUPLICATA = T.DUPLICATA ";
            // Both branches supply the ")" that closes the EXISTS clause; only the branch that
            // does not allow advances from other revendas adds the revenda condition.
            if (!UsaADOutrasRevendas(empresa, revenda, transaction))
            {
                sql += @" and T.REVENDA = :Revenda)";
            }
            else
            {
                sql += ")";
            }

            // A null sum, meaning no matching rows, counts as 0.
            decimal valorPag = DbContext.ExecuteScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, Cliente = cliente }, transaction).GetValueOrDefault(0);

            // Second part: OS payment forms whose service order's contact is linked to an advance
            // title of this client.
            sql = @"select SUM(F.VALOR) FROM OFI_FORMA_PAGAMENTO_OS F, OFI_ORDEM_SERVICO OS where F.EMPRESA = :Empresa and OS.REVENDA = F.REVENDA and OS.EMPRESA = F.EMPRESA and OS.NRO_OS = F.NRO_OS and exists 
                    (select T.EMPRESA FROM FIN_TITULO T inner join CAC_CONTATO C on (C.CLIENTE = T.CLIENTE) where T.CLIENTE = :Cliente and T.TIPO = 'AD' and C.SITUACAO <> 'F' and C.EMPRESA = F.EMPRESA
                    and C.REVENDA = F.REVENDA and C.CONTATO = OS.CONTATO and F.EMPRESA = T.EMPRESA and F.REVENDA_TITULO = T.REVENDA and F.TITULO = T.TITULO and F.DUPLICATA = T.DUPLICATA ";
            // The revenda restriction here applies to the payment form's REVENDA, again closing
            // the EXISTS clause in both branches.
            if (!UsaADOutrasRevendas(empresa, revenda, transaction))
            {
                sql += @" and F.REVENDA = :Revenda)";
            }
            else
            {
                sql += ")";
            }

            // The result is the sum of both parts, each counting a null as 0.
            return valorPag + DbContext.ExecuteScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, Cliente = cliente }, transaction).GetValueOrDefault(0);
        }
    }
}
