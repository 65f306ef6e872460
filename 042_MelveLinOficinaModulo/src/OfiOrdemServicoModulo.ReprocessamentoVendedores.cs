/*
 * Implements the service-order operations that follow the opening of a workshop order:
 * reprocessing an order's closing from its billing movements, building seller and department pick
 * lists, stamping the effective service start date, sending the vehicle entry/exit invoice to the
 * front cashier, maintaining the sellers aggregated to an attendance, changing its seller and
 * department, and listing an order's parts. The methods read and write through the shared
 * DbContext and delegate heavier work to general workshop functions. Several operations need two
 * calls: the first throws a BeltaroException with code 208 carrying a yes/no dialog, and the
 * caller repeats it with perguntaSimNao set. Business-rule rejections use code 412; wrapped
 * unexpected failures use 500.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Reprocessamento de Ordem de Servico
        /// </summary>
        /// <exception cref="BeltaroException"></exception>
        public string ReprocessaFechamentoOS(int empresa, int revenda, int nroOs, string marca, bool perguntaSimNao = false)
        {
            // Loads the order header, whose per-service status columns and contact key drive every
            // later step; the contact links the order to its attendance and billing movements.
            var sql = @"SELECT EMPRESA Empresa,
                                                                   REVENDA Revenda,
                                                                   CONTATO Contato,
                                                                   NRO_OS NroOs,
                                                                   SITUACAO_OS SituacaoOs,
                                                                   SERVICO_EXTERNO ServicoExterno,
                                                                   SERVICO_REVISAO ServicoRevisao,
                                                                   SERVICO_GARANTIA ServicoGarantia,
                                                                   SERVICO_INTERNO ServicoInterno,
                                                                   SITUACAO_FRANQUIA SituacaoFranquia,
                                                                   SERVICO_PMS_SCANIA ServicoPmsScania,
                                                                   DTA_FIM_INTERNO DtaFimInterno
                                                              from OFI_ORDEM_SERVICO
                                                             where EMPRESA = :empresa
                                                               and REVENDA = :revenda
                                                               and NRO_OS = :nroOs";

            // May yield null when no order matches; every later check guards for that before
            // touching the header.
            var retornoOs = DbContext.Obter<OfiReprocessamentoOsAux>(sql, new
            {
                empresa,
                revenda,
                nroOs
            });

            // Status 7 is rejected as a cancelled order, per the message, before any billing data
            // is read.
            if (retornoOs != null)
                if (retornoOs.SituacaoOs == 7)
                    throw new BeltaroException("O.S. cancelada. Não pode ser reprocessada.", (StackTrace)null, new int?(412), "");

            // Status 9 is rejected as an order that is already closed.
            if (retornoOs != null)
                if (retornoOs.SituacaoOs == 9)
                    throw new BeltaroException("Ordem de Serviço já encerrada.", (StackTrace)null, new int?(412), "");

            // Status 8 blocks reprocessing only for the "SCA" brand code, per the partial-billing
            // message; other brands with status 8 continue.
            if (marca == "SCA" && retornoOs != null)
                if (retornoOs.SituacaoOs == 8)
                    throw new BeltaroException("Ordem de Serviço com Faturamento Parcial (PMS), não pode ser reprocessada.", (StackTrace)null, new int?(412), "");

            // These accumulate the latest invoice found among the movements; totalNota starting at
            // 0 means only a positive invoice number can replace the defaults.
            long totalNota = 0;
            var contador = 0;
            string serieNota = "";
            string tipoTransacao = "";
            string tipoOs = "";
            DateTime? dataSaida = null;
            bool servExterno = false;
            bool servReparera = false;
            bool servGarantia = false;
            bool servInterno = false;
            bool servFranquia = false;
            string chassiNota = "";
            string chassi = "";

            // For brands other than "SCA" the PMS condition is always met; for "SCA" it starts
            // false and must be satisfied by the header or a movement below.
            var envioPms = false;
            if (marca == "SCA")
                envioPms = false;
            else
                envioPms = true;

            // A service column equal to 0 counts that service as already satisfied, so it needs no
            // invoice of its own.
            if (retornoOs != null && retornoOs.ServicoExterno == 0)
                servExterno = true;
            if (retornoOs != null && retornoOs.ServicoRevisao == 0)
                servReparera = true;
            if (retornoOs != null && retornoOs.ServicoGarantia == 0)
                servGarantia = true;
            if (retornoOs != null && retornoOs.ServicoInterno == 0)
                servInterno = true;
            if (retornoOs != null && retornoOs.SituacaoFranquia == 0)
                servFranquia = true;

            // For "SCA", a PMS column of 0 satisfies the PMS condition the same way.
            if (marca == "SCA" && retornoOs != null)
                if (retornoOs.ServicoPmsScania == 0)
                    envioPms = true;

            // Joins the attendance to every billing movement of the same empresa, revenda and
            // contact, bringing each movement's invoice, type of order and the attendance chassis.
            sql = @"SELECT FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                                                      FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                                                      FMC.TIPO_TRANSACAO TipoTransacao,
                                                                      FMC.CONTADOR Contador,
                                                                      FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
                                                                      FMC.TIPO_OS TipoOs,
                                                                      OAT.CHASSI Chassi,
                                                                      FMC.STATUS Status
                                                                 from OFI_ATENDIMENTO OAT,
                                                                      FAT_MOVIMENTO_CAPA FMC
                                                                WHERE OAT.EMPRESA = :empresa
                                                                  and OAT.REVENDA = :revenda
                                                                  and OAT.CONTATO = :contato
                                                                  and FMC.EMPRESA = OAT.EMPRESA
                                                                  and FMC.REVENDA = OAT.REVENDA
                                                                  and FMC.CONTATO = OAT.CONTATO";

            // With a null header the parameters are null, and SQL equality with null matches no
            // row, so the list is empty and the method ends in the missing-invoice rejection.
            var lstReprocessamentoAux = DbContext.ObterLista<OfiReprocessamentoOsAuxFuncoes>(sql, new
            {
                empresa = retornoOs?.Empresa,
                revenda = retornoOs?.Revenda,
                contato = retornoOs?.Contato
            });

            // Each movement marks its service type as invoiced and competes for the highest
            // invoice number.
            foreach (var item in lstReprocessamentoAux)
            {
                // Movements with status 'C' are skipped entirely, so they neither mark a service
                // nor become the latest invoice.
                if (item.Status == 'C')
                    continue;

                if (item.TipoOs == "E")
                    servExterno = true;

                if (item.TipoOs == "R")
                    servReparera = true;

                if (item.TipoOs == "G")
                    servGarantia = true;

                if (item.TipoOs == "I")
                    servInterno = true;

                if (item.TipoOs == "F")
                    servFranquia = true;

                // A type "C" movement satisfies the PMS condition only for the "SCA" brand.
                if (marca == "SCA" && item.TipoOs == "C")
                    envioPms = true;

                // Keeps the movement with the largest invoice number; on a tie the first one read
                // stays. Example: invoices 120 of type "E" and 135 of type "R" leave totalNota 135
                // and tipoOs "R".
                if (item.NumeroNotaFiscal > totalNota)
                {
                    totalNota = item.NumeroNotaFiscal;
                    serieNota = item.SerieNotaFiscal;
                    tipoTransacao = item.TipoTransacao;
                    contador = item.Contador;
                    dataSaida = item.DtaEntradaSaida;
                    tipoOs = item.TipoOs;
                    chassiNota = item.Chassi;
                }
            }

            // An internal service with status 9 and no internal invoice can still close the order
            // when its internal end date is later than the latest invoice's date. If no movement
            // set dataSaida, the lifted comparison with null is false and this branch is skipped.
            if (!servInterno && retornoOs != null && retornoOs.ServicoInterno == 9)
                if (retornoOs.DtaFimInterno > dataSaida)
                {
                    // The closing is then treated as an internal one without an invoice: invoice
                    // fields are cleared and the internal end date becomes the exit date.
                    servInterno = true;
                    totalNota = 0;
                    serieNota = "";
                    tipoTransacao = "";
                    contador = 0;
                    dataSaida = retornoOs.DtaFimInterno;
                    tipoOs = "I";
                    chassi = chassiNota;
                }

            // Reprocessing proceeds only when all five service flags and the PMS condition hold;
            // any single false one leads to the rejection at the end.
            if (servExterno && servReparera && servGarantia && servInterno && servFranquia && envioPms)
            {
                // First call stops here with a 208 confirmation; nothing is written until the
                // caller repeats with perguntaSimNao true.
                if (perguntaSimNao == false)
                {
                    throw new BeltaroException("Operação necessita de confirmação", "", (StackTrace)null, new int?(208), "", ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma reprocessamento ?"));
                }

                // Closing is delegated with the chosen invoice data, the database flavour as
                // "ORACLE" or "SQLSERVER", and the exit date as text; a null dataSaida becomes an
                // empty string through Nullable.ToString.
                if (moduloFuncoesGeraisOficina.EncerraNotaFiscal(empresa,
                                                    revenda,
                                                    retornoOs.NroOs,
                                                    totalNota,
                                                    contador,
                                                    retornoOs.Contato,
                                                    tipoOs,
                                                    chassi,
                                                    serieNota,
                                                    tipoTransacao,
                                                    DbContext.IsOracle() ? "ORACLE" : "SQLSERVER",
                                                    dataSaida.ToString(),
                                                    marca))
                {
                    return "O.S. reprocessada com sucesso.";
                }
                else
                {
                    // A false result from the closing routine is reported as a 412 error without
                    // further detail.
                    throw new BeltaroException("Ocorreu erro ao reprocessar a O.S.", (StackTrace)null, new int?(412), "");
                }
            }
            else
            {
                // Reached when any service flag or the PMS condition is still false, sending the
                // user to close the order at the front cashier instead.
                throw new BeltaroException("Um dos tipos de serviço não possui nota fiscal emitida. \r\nO fechamento deve ser realizado pelo Frente de Caixa.", (StackTrace)null, new int?(412), "");
            }
        }

        /// <summary>
        /// Tela outras informações - SelVendedor
        /// </summary>
        public SelRegistro SelVendedorOutrasInformacoes(SelVendedorOutrasInformacoesRequest pFiltro)
        {
            // Configures a single-choice selector over active sellers (ATIVO = 'S') of the given
            // empresa and revenda, ordered by seller code, with the code and name as the key
            // fields.
            var sel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Vendedor;Nome",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = $@"SELECT VENDEDOR, NOME from FAT_VENDEDOR where EMPRESA = {pFiltro.Empresa} 
                                     and REVENDA = {pFiltro.Revenda} and ATIVO = 'S' order by VENDEDOR",

                Colunas = new[] { "Cód", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
            // Runs the configured query so the returned selector already holds its records and the
            // previously selected keys.
            sel.execute();

            return sel;
        }

        /// <summary>
        /// Tela outras informações - SelDepartamento
        /// </summary>
        public SelRegistro SelDepartamentoOutrasInformacoes(SelDepartamentoOutrasInformacoesRequest pFiltro)
        {
            // Same selector shape as the seller list, but over all departments of the empresa and
            // revenda, with no active filter and no ordering.
            var sel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Departamento;Nome",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = $@"SELECT DEPARTAMENTO, NOME from GER_DEPARTAMENTO where EMPRESA = {pFiltro.Empresa} 
                                     and REVENDA = {pFiltro.Revenda}",
                Colunas = new[] { "Cód", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
            sel.execute();

            return sel;
        }

        /// <summary>
        /// Atualiza a Data Efetiva de Inicio do Serviço (DTA_EFETIVA_INI_SERVICO)
        /// </summary>
        public void AtualizaDataEfetivaInicioServico(int empresa, int revenda, int nroOs, DateTime dtaInicio, IDbTransaction transaction = null)
        {
            // The "is null" condition makes only the first call take effect; later calls leave an
            // already recorded start date untouched.
            var sql = @"UPDATE OFI_ORDEM_SERVICO
                                    set DTA_EFETIVA_INI_SERVICO = :dtaInicio
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and NRO_OS = :nroOs
                                    and DTA_EFETIVA_INI_SERVICO is null";

            // The optional transaction lets a caller include this update in its own unit of work;
            // without one it runs on its own.
            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                nroOs,
                dtaInicio
            }, transaction);
        }

        /// <summary>
        /// Reprocessa os tipos de serviço da OS
        /// </summary>
        public string ReprocessaTipoServicoOS(int empresa,
                                              int revenda,
                                              int nroOs)
        {
            var moduloFunGerais = new FuncoesGeraisOficinaModulo();
            string ret = "";
            try
            {
                // Any failure inside the service-type reprocessing is rethrown as a code 500
                // BeltaroException carrying only the original message.
                moduloFunGerais.ReprocessaTipoServico(empresa, revenda, nroOs);
                ret = "Registros processados com sucesso.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message, (StackTrace)null, new int?(500), "");
            }
            return ret;
        }

        /// <summary>
        /// Emite NF Saida
        /// </summary>
        public string EmitirNFSaida(RetornaDataSet request, int usuario, bool foiNao = false, bool perguntaSimNao = false)
        {
            // autoriza ends as the invoice mode: "N" skips it, "S" and "R" send it, and "O" asks
            // the user first.
            string autoriza = "";
            // Defaults the client to "F" when the client has no FISJUR value, so it then follows
            // the individual-client parameters.
            string retorno = "F";
            var sql = @"SELECT FISJUR from FAT_CLIENTE where CLIENTE = :clienteEmissaoNF";

            var rtFisJur = DbContext.Obter<string>(sql, new { clienteEmissaoNF = request.RetornoCampos.ClienteEmissaoNF });

            if (rtFisJur != null)
                retorno = rtFisJur;

            // Clients of type "J" are governed by the PJ parameters; every other value uses the PF
            // parameters.
            if (retorno == "J")
            {
                // Missing PJ invoice parameters disable the invoice.
                if (string.IsNullOrEmpty(request.DadosOfiParametro.ImpNFVeiculosOSPJ.ToString()))
                {
                    autoriza = "N";
                }
                else if (string.IsNullOrEmpty(request.DadosOfiParametro.NFVeiculosOSSaidaPJ.ToString()) || request.DadosOfiParametro.ImpNFVeiculosOSPJ == 'N')
                {
                    autoriza = "N";
                }
                else
                {
                    // Otherwise the PJ print parameter itself becomes the mode.
                    autoriza = request.DadosOfiParametro.ImpNFVeiculosOSPJ.ToString();
                }
            }
            else
            {
                // The same three-way choice as above, using the PF parameter set.
                if (string.IsNullOrEmpty(request.DadosOfiParametro.ImpNFVeiculosOS.ToString()))
                {
                    autoriza = "N";
                }
                else if (string.IsNullOrEmpty(request.DadosOfiParametro.NFVeiculosOSSaidaPF.ToString()) || request.DadosOfiParametro.NFVeiculosOSSaidaPF == 'N')
                {
                    autoriza = "N";
                }
                else
                {
                    autoriza = request.DadosOfiParametro.ImpNFVeiculosOS.ToString();
                }
            }

            // Mode "O" needs a user decision: the first call throws a 208 dialog; the repeat call
            // carries perguntaSimNao true for yes or foiNao true for no.
            if (autoriza == "O")
            {
                if (perguntaSimNao == false && foiNao == false)
                {
                    throw new BeltaroException("Operação necessita de confirmação", "", (StackTrace)null, new int?(208), "", ConfiguracoesComunsDeDialogo.PerguntaSimNao("Gerar a Nota Fiscal de entrada / saída do veículo na oficina?"));
                }

                // A "no" answer turns the mode into "N", which then falls into the error branch
                // below; "yes" turns it into "S".
                if (perguntaSimNao == false)
                    autoriza = "N";
                else
                    autoriza = "S";
            }

            try
            {
                // Mode "R" sends the invoice only when order data is present; any other resulting
                // mode throws.
                if (autoriza == "S" || (autoriza == "R" && request.DadosOfiOrdemServico != null))
                {
                    // The invoice is generated for the attendance's contact, defaulting a null
                    // contact to 0, with the vehicle value taken from the order data.
                    GeraNotaEntradaVeiculo(request.ItemOs.CodigoEmpresa, request.ItemOs.CodigoRevenda, request.ItemOs.CodigoContato.GetValueOrDefault(), "S", autoriza, request.DadosOfiOrdemServico.ValorVeiculoNFVeic.ToDouble(), usuario);
                    return "Enviado ao frente de caixa";
                }
                else throw new BeltaroException("Erro para enviar ao frente de caixa", (StackTrace)null, new int?(412), "");
            }
            catch (Exception ex) { throw new BeltaroException(ex.Message, (StackTrace)null, new int?(412), ""); }
        }

        /// <summary>
        /// Retorna os vendedores agregados
        /// </summary>
        public List<RetornaNomesVendedores> RetornaVendedoresAgregados(int empresa, int revenda, long contato)
        {
            var lstRetorno = new List<RetornaNomesVendedores>();

            // Reads the seller codes linked to the contact; with no ORDER BY the order is whatever
            // the database returns.
            var ordemServico = DbContext.ObterLista<string>(@"SELECT VENDEDOR from OFI_VENDEDOR_AGREGADO where EMPRESA = :empresa
                                                                and REVENDA = :revenda and CONTATO = :contato", new { empresa, revenda, contato });

            // One lookup per linked code fetches its name, so the number of queries grows with the
            // number of aggregated sellers.
            foreach (var item in ordemServico)
            {
                var sql = @"SELECT VENDEDOR Vendedor,
                                            NOME Nome
                                            from FAT_VENDEDOR where EMPRESA = :empresa and REVENDA = :revenda and VENDEDOR = :item";

                var vendedor = DbContext.Obter<RetornaNomesVendedores>(sql, new
                {
                    empresa,
                    revenda,
                    item
                });

                // Whatever the lookup yields is added unchecked, so the result keeps one entry per
                // linked code.
                lstRetorno.Add(vendedor);
            }

            return lstRetorno;
        }

        /// <summary>
        /// Inclui vendedor agregado
        /// </summary>
        /// <exception cref="BeltaroException"></exception>
        public void IncluirVendedorAgregado(IncluirVendedorRequest request)
        {
            try
            {
                // The inclusion date comes from DateTime.Now, the application server's local
                // clock, not the database's.
                DbContext.Execute(@"INSERT INTO OFI_VENDEDOR_AGREGADO
                                            (EMPRESA, REVENDA, CONTATO, VENDEDOR, DTA_INCLUSAO)
                                            values
                                            (:empresa, :revenda, :contato, :vendedor, :dataInclusao)", new
                {
                    request.Empresa,
                    request.Revenda,
                    request.Contato,
                    request.Vendedor,
                    dataInclusao = DateTime.Now
                });
            }
            catch (Exception ex)
            {
                // Database failures, such as a rejected duplicate, surface as code 500 with the
                // original message.
                throw new BeltaroException(ex.Message, (StackTrace)null, new int?(500), "");
            }
        }

        /// <summary>
        /// Exclui vendedor agregado
        /// </summary>
        /// <exception cref="BeltaroException"></exception>
        public void ExcluiVendedorAgregado(IncluirVendedorRequest request, bool perguntaSimNao = false)
        {
            // Nothing is deleted until the caller repeats the call with perguntaSimNao true after
            // the 208 confirmation.
            if (perguntaSimNao == false)
            {
                throw new BeltaroException("Operação necessita de confirmação", "", (StackTrace)null, new int?(208), "", ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?"));
            }

            try
            {
                // Removes only the row for the given seller of this contact; other aggregated
                // sellers stay.
                DbContext.Execute(@"DELETE OFI_VENDEDOR_AGREGADO 
                                      where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and CONTATO = :contato    
                                        and VENDEDOR = :vendedor", new
                {
                    request.Empresa,
                    request.Revenda,
                    request.Contato,
                    request.Vendedor
                });
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message, (StackTrace)null, new int?(500), "");
            }
        }

        /// <summary>
        /// Altera o vendedor e o departamento do atendimento
        /// </summary>
        public string AlteraVendedor(RetornaDataSet request, int? departamento, long? vendedor)
        {
            var moduloFunGerais = new FuncoesGeraisOficinaModulo();

            // When both values are given and already equal to the current ones, it returns success
            // without writing or touching the order's change date.
            if (departamento.HasValue && vendedor.HasValue)
                if (request.DadosOfiAtendimento.Departamento == departamento
                    && request.DadosOfiAtendimento.Vendedor == vendedor)
                    return "Vendedor e Departamento atualizados com sucesso.";

            // Any service status of 8 or 9, which the message ties to an order at the front
            // cashier or with an invoice issued, locks the department; a seller change can still
            // go through.
            if (request.DadosOfiOrdemServico != null)
                if (request.DadosOfiOrdemServico.ServicoExterno == 8
                    || request.DadosOfiOrdemServico.ServicoExterno == 9
                    || request.DadosOfiOrdemServico.ServicoInterno == 8
                    || request.DadosOfiOrdemServico.ServicoInterno == 9
                    || request.DadosOfiOrdemServico.ServicoRevisao == 8
                    || request.DadosOfiOrdemServico.ServicoRevisao == 9
                    || request.DadosOfiOrdemServico.ServicoGarantia == 8
                    || request.DadosOfiOrdemServico.ServicoGarantia == 9
                    || request.DadosOfiOrdemServico.SituacaoFranquia == 8
                    || request.DadosOfiOrdemServico.SituacaoFranquia == 9)
                {

                    if (request.DadosOfiAtendimento.Departamento != departamento)
                    {
                        throw new BeltaroException("Não é possível alterar o departamento de uma ordem de serviço no frente de caixa ou com nota fiscal emitida.", (StackTrace)null, new int?(412), "");
                    }
                };

            // Loads the aggregated sellers so the new main seller can be removed from that list.
            var RetornaAgregados = DbContext.ObterLista<string>(@"SELECT VENDEDOR from OFI_VENDEDOR_AGREGADO
                                                                       where EMPRESA = :empresa
                                                                         and REVENDA = :revenda
                                                                         and CONTATO = :contato", new
            {
                empresa = request.ItemOs.CodigoEmpresa,
                revenda = request.ItemOs.CodigoRevenda,
                contato = request.ItemOs.CodigoContato
            });

            // Codes are compared as text against vendedor.ToString(), so a null seller becomes an
            // empty string and matches no code.
            if (request.DadosOfiAtendimento != null && RetornaAgregados.Any(x => x == vendedor.ToString()))
            {
                foreach (var item in RetornaAgregados)
                {
                    if (item == vendedor.ToString())
                    {
                        try
                        {
                            // The delete removes every row for that seller, so a later matching
                            // entry in the loop deletes nothing more.
                            DbContext.Execute(@"DELETE FROM OFI_VENDEDOR_AGREGADO
                                                  where EMPRESA = :empresa 
                                                    and REVENDA = :revenda
                                                    and CONTATO = :contato
                                                    and VENDEDOR = :vendedor", new
                            {
                                Empresa = request.ItemOs.CodigoEmpresa,
                                Revenda = request.ItemOs.CodigoRevenda,
                                Contato = request.ItemOs.CodigoContato,
                                Vendedor = item
                            });
                        }
                        catch (Exception ex)
                        {
                            throw new BeltaroException(ex.Message, (StackTrace)null, new int?(500), "");
                        }
                    }
                }
            }

            if (departamento != null)
            {
                // The department type is validated only when the department actually changes, so
                // an unchanged department passes even if its type is not "O".
                if (request.DadosOfiAtendimento.Departamento != departamento)
                {
                    // The department type is looked up for the newly selected department.
                    if (moduloFunGerais.BuscaTipoDepartamento(request.ItemOs.CodigoEmpresa, request.ItemOs.CodigoRevenda, departamento.GetValueOrDefault(0)) != "O")
                        throw new BeltaroException("O departamento selecionado não pertence a oficina\r\n\r\nAcesse a aba [Informações Gerais] e ajuste o campo [Departamento(54)].\r\n\r\nPara correção definitiva, o departamento do usuário em questão deve ser ajustado em: [Faturamento - Cadastros - Vendedores - Cadastro de Vendedores]. ", (StackTrace)null, new int?(412), "");
                }
            }

            try
            {
                // The SET clause depends on which values were given: seller only, department only,
                // or both.
                var sql = "UPDATE OFI_ATENDIMENTO SET ";
                if (vendedor.HasValue && !departamento.HasValue)
                {
                    sql += " VENDEDOR = :vendedor ";
                }

                if (departamento.HasValue && !vendedor.HasValue)
                {
                    sql += " DEPARTAMENTO = :departamento ";
                }

                if (vendedor.HasValue && departamento.HasValue)
                {
                    sql += @" VENDEDOR = :vendedor,
                               DEPARTAMENTO = :departamento ";
                }

                sql += @" WHERE EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato";
                // Both values are always bound; the statement uses only those named in the SET
                // clause built above.
                DbContext.Execute(sql, new
                {
                    vendedor,
                    departamento,
                    empresa = request.ItemOs.CodigoEmpresa,
                    revenda = request.ItemOs.CodigoRevenda,
                    contato = request.ItemOs.CodigoContato
                });

                // After the attendance is updated, the order's change date is refreshed through
                // the general functions.
                moduloFunGerais.AtualizaDataAlteracaoOS(request.ItemOs.CodigoEmpresa.ToString(), request.ItemOs.CodigoRevenda.ToString(), request.ItemOs.NumeroOS.ToString());
                // The success message names exactly what was written.
                if (vendedor.HasValue && !departamento.HasValue)
                {
                    return "Vendedor atualizado com sucesso.";
                }
                if (departamento.HasValue && !vendedor.HasValue)
                {
                    return "Departamento atualizado com sucesso.";
                }
                return "Vendedor e Departamento atualizados com sucesso.";
            }
            catch (Exception ex)
            {
                // Failures from the update or the date refresh become code 500; rejections thrown
                // before this block keep their own 412 code.
                throw new BeltaroException(ex.Message, (StackTrace)null, new int?(500), "");
            }
        }

        /// <summary>
        /// Retorna todas as peças da OS
        /// </summary>
        public List<OfiPecaOS> RetornaOfiPecasOs(int empresa, int revenda, int nroOs, long contato)
        {
            // Reads the attendance of the contact so its attendance type can shape the parts
            // query.
            var atendimento = ObterOfiAtendimentoAux(empresa, revenda, contato);
            if(atendimento != null)
            {
                // When the attendance exists, its type is passed along with true.
                return RetornaDadosOfiPecaOS(empresa, revenda, nroOs, atendimento.TipoAtendimento, true);
            }
            // Without an attendance, the parts are still read, with a null type and false.
            return RetornaDadosOfiPecaOS(empresa, revenda, nroOs, null, false);
        }
    }
}
