/*
 * Builds SQL filter fragments and fixed selection lists for atendimento situations, links a
 * vehicle chassi to an atendimento, and reads atendimento data: part-approval permission, summary,
 * maintenance detail and part lists. Linking a vehicle runs as two calls: the first throws a
 * BeltaroException carrying a dialog when the owner would change, and the caller resends the
 * request with ConfirmacaoAlteracaoDeProprietario filled in before anything is written. The
 * summary and the detail queries share one SELECT, FROM and WHERE fragment, so both map the same
 * columns and computed situation codes. Every query runs through the shared DbContext, and some
 * methods accept a caller's transaction.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils.Extensions;
using MelveLin.Infra.Extensions;
using MelveLin.Utils;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Seguranca.Modulo;

#pragma warning disable CS0612 // Tipo ou membro obsoleto
namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Turns a string of selected AtendimentoFiltroSituacoes codes into a SQL fragment that
        /// expects the aliases OA, OOS and OO in the host query. Each code is tested with Contains
        /// against the whole string, so the separator used by the caller does not matter.
        /// </summary>
        public static string FiltroSituacoes(string SituacaoSelecionados, Boolean incluirAnd = true)
        {
            string result = "";
            if (!String.IsNullOrWhiteSpace(SituacaoSelecionados))
            {
                List<string> condicoes = new List<string>();

                if (!SituacaoSelecionados.Contains(((byte)AtendimentoFiltroSituacoes.Todos).ToString()))
                {
                    // Plain situations map to OA.SITUACAO values: 0 is ABERTO, 1 is ORDEM DE
                    // SERVIÇO, 8 is CANCELADO and 9 is ENCERRADO, matching the CASE in the SELECT
                    // fragment below.
                    List<string> situacoes = new List<string>();
                    if (SituacaoSelecionados.Contains(((byte)AtendimentoFiltroSituacoes.Aberto).ToString()))
                    {
                        situacoes.Add("0");
                    }

                    if (SituacaoSelecionados.Contains(((byte)AtendimentoFiltroSituacoes.Os).ToString()))
                    {
                        situacoes.Add("1");
                    }

                    if (SituacaoSelecionados.Contains(((byte)AtendimentoFiltroSituacoes.Cancelado).ToString()))
                    {
                        situacoes.Add("8");
                    }

                    if (SituacaoSelecionados.Contains(((byte)AtendimentoFiltroSituacoes.Encerrado).ToString()))
                    {
                        situacoes.Add("9");
                    }

                    if (situacoes.Any())
                    {
                        // These situations exclude frente de caixa, which is any OOS service
                        // column equal to 8. This mirrors the SELECT, where that case takes
                        // precedence and reports 7. COALESCE makes a missing OS (null from the
                        // LEFT JOIN) count as not 8.
                        condicoes.Add($"(OA.SITUACAO in ({String.Join(", ", situacoes)}) AND (coalesce(OOS.SERVICO_EXTERNO,0) <> 8)) AND (coalesce(OOS.SERVICO_INTERNO,0) <> 8) AND (coalesce(OOS.SERVICO_GARANTIA,0) <> 8) ");
                    }

                    if (SituacaoSelecionados.Contains(((byte)AtendimentoFiltroSituacoes.FrenteDeCaixa).ToString()))
                    {
                        // Frente de caixa is chosen by the OS service columns alone, whatever
                        // OA.SITUACAO holds.
                        condicoes.Add($"((coalesce(OOS.SERVICO_EXTERNO,0) = 8) OR (coalesce(OOS.SERVICO_INTERNO,0) = 8) OR (coalesce(OOS.SERVICO_GARANTIA,0) = 8) ) ");
                    }

                    if (SituacaoSelecionados.Contains(((byte)AtendimentoFiltroSituacoes.Orcado).ToString()))
                    {
                        // Orçado means an open atendimento (situation 0) that has a joined
                        // orçamento row.
                        condicoes.Add("(OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL) ");
                    }
                }
                if (condicoes.Any())
                {
                    // The conditions are OR-ed inside one parenthesis. Example: selecting Aberto
                    // and Orcado gives " AND ((OA.SITUACAO in (0) AND ...) OR (OA.SITUACAO = 0 AND
                    // OO.NRO_ORCAMENTO IS NOT NULL) ) ". With incluirAnd false the leading AND
                    // becomes a space, so the fragment can open a WHERE clause.
                    result = $"{(incluirAnd ? " AND " : " ")}({String.Join(" OR ", condicoes)}) ";
                }

            }
            return result;
        }

        /// <summary>
        /// Situation options with display labels for the filter. The entries and order match
        /// ObterTiposSituacoesSelRegistro, so a change to one needs the same change to the other.
        /// </summary>
        public IList<TipoSituacaoResult> ObterTiposSituacoes()
        {
            return new List<TipoSituacaoResult>
            {
                new TipoSituacaoResult((int)AtendimentoFiltroSituacoes.Todos, "TODOS"),
                new TipoSituacaoResult((int)AtendimentoFiltroSituacoes.Aberto, "ABERTO"),
                new TipoSituacaoResult((int)AtendimentoFiltroSituacoes.Orcado, "ORÇADO"),
                new TipoSituacaoResult((int)AtendimentoFiltroSituacoes.Os, "ORDEM DE SERVIÇO"),
                new TipoSituacaoResult((int)AtendimentoFiltroSituacoes.Encerrado, "ENCERRADO"),
                new TipoSituacaoResult((int)AtendimentoFiltroSituacoes.Cancelado, "CANCELADO"),
                new TipoSituacaoResult((int)AtendimentoFiltroSituacoes.FrenteDeCaixa, "FRENTE DE CAIXA"),
            };
        }

        /// <summary>
        /// The same entries as ObterTiposSituacoes, built as the model type the selection component
        /// expects.
        /// </summary>
        private IList<TipoSituacaoSelRegistroModel> ObterTiposSituacoesSelRegistro()
        {
            return new List<TipoSituacaoSelRegistroModel>
            {
                new TipoSituacaoSelRegistroModel((int)AtendimentoFiltroSituacoes.Todos, "TODOS"),
                new TipoSituacaoSelRegistroModel((int)AtendimentoFiltroSituacoes.Aberto, "ABERTO"),
                new TipoSituacaoSelRegistroModel((int)AtendimentoFiltroSituacoes.Orcado, "ORÇADO"),
                new TipoSituacaoSelRegistroModel((int)AtendimentoFiltroSituacoes.Os, "ORDEM DE SERVIÇO"),
                new TipoSituacaoSelRegistroModel((int)AtendimentoFiltroSituacoes.Encerrado, "ENCERRADO"),
                new TipoSituacaoSelRegistroModel((int)AtendimentoFiltroSituacoes.Cancelado, "CANCELADO"),
                new TipoSituacaoSelRegistroModel((int)AtendimentoFiltroSituacoes.FrenteDeCaixa, "FRENTE DE CAIXA"),
            };
        }

        /// <summary>
        /// Configures a multi-choice, fixed-list selection whose numeric keys (fChaveTipoString
        /// false) are joined with ",". The data comes from an in-memory list, which is why
        /// fCommandText is null. A blank selection is stored as "0".
        /// </summary>
        public SelRegistroListaFixa<TipoSituacaoSelRegistroModel> ObterSelRegistroTiposSituacoes(string selecionados)
        {
            SelRegistroListaFixa<TipoSituacaoSelRegistroModel> s = new SelRegistroListaFixa<TipoSituacaoSelRegistroModel>()
            {
                fChaveTipoString = false,
                fCampoChave = "situacao",
                fCampoDescricao = "descricao",
                fSeparadorCampo = ".",
                fCaption = "Selecione as situações do Atendimento a serem pesquisadas",
                fSeparadorRegistro = ",",
                fCommandText = null,
                Colunas = new string[]
                {
                    "Situação", "Descrição"
                },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = String.IsNullOrWhiteSpace(selecionados) ? "0" : selecionados
            };
            List<TipoSituacaoSelRegistroModel> lista = ObterTiposSituacoesSelRegistro().ToList();

            // These names must match fCampoChave and fCampoDescricao set above.
            List<string> names = new List<string> { "situacao", "descricao" };

            return s.SelRegistroDadosMocados(lista, names, s);
        }

        #region VincularVeiculoAtendimento

        /// <summary>
        /// Returns without checking when any non-empty confirmation was sent, or when the client is
        /// the parameterised unidentified client. Otherwise, if the client is not the chassi's
        /// current owner, it throws error 208 with an OK dialog naming both parties, so the caller
        /// can ask the user and resend.
        /// </summary>
        private void ValidarConfirmacaoAlteracaoDeProprietario(VincularVeiculoAtendimentoRequest request)
        {
            if (!string.IsNullOrEmpty(request.ConfirmacaoAlteracaoDeProprietario))
                return;

            // A null or non-positive Cliente falls back to the client registered on the contato.
            var codigoCliente = request.Cliente ?? 0;

            if (codigoCliente <= 0)
                codigoCliente = ObterClienteContato(request.Empresa, request.Revenda, request.Contato);

            if (ClienteNaoIdentificado(request.Empresa, request.Revenda, codigoCliente))
                return;

            // Example: the chassi's current owner is client A and the request carries client B;
            // the count for B is 0, so the dialog asks to swap from A's name to B's.
            if (!ProprietarioAtual(request.Chassi, codigoCliente))
            {
                var message = $"Deseja trocar o proprietário do veículo de [{ObterNomeProprietarioAtual(request.Chassi)}] para [{ObterNomeCliente(codigoCliente)}]?";

                var dialogo = ConfiguracoesComunsDeDialogo.DialogoOk(message);

                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogo);
            }
        }

        /// <summary>
        /// Reads the client of the CAC_CONTATO row identified by empresa, revenda and contato.
        /// </summary>
        public int ObterClienteContato(int empresa,
            int revenda,
            long contato)
        {
            return DbContext.ObterScalar<int>(
            @"select CC.CLIENTE from CAC_CONTATO CC where CC.EMPRESA = :empresa and CC.REVENDA = :revenda and CC.CONTATO = :contato ",
            new
            {
                empresa,
                revenda,
                contato
            });
        }

        /// <summary>
        /// True when at least one OFI_FICHA_PROPRIETARIO row marks this client as the chassi's
        /// current owner (PROPRIETARIO_ATUAL = 'S').
        /// </summary>
        private bool ProprietarioAtual(string chassi, int cliente)
        {
            return DbContext.ObterScalar<int>(
                "SELECT COUNT(*) FROM OFI_FICHA_PROPRIETARIO WHERE CHASSI = :chassi and CLIENTE = :cliente and PROPRIETARIO_ATUAL = 'S' ",
                new
                {
                    chassi,
                    cliente
                }) > 0;
        }

        /// <summary>
        /// Name of the client marked as current owner of the chassi, used only in the confirmation
        /// message.
        /// </summary>
        private string ObterNomeProprietarioAtual(string chassi)
        {
            return DbContext.ObterScalar<string>(
                "select FC.NOME from OFI_FICHA_PROPRIETARIO OFP inner join FAT_CLIENTE FC on (FC.CLIENTE = OFP.CLIENTE) WHERE OFP.CHASSI = :chassi and PROPRIETARIO_ATUAL = 'S' ",
                new
                {
                    chassi
                });
        }

        private string ObterNomeCliente(int cliente)
        {
            return DbContext.ObterScalar<string>(
                "select FC.NOME from FAT_CLIENTE FC WHERE FC.CLIENTE = :cliente ",
                new
                {
                    cliente
                });
        }

        /// <summary>
        /// True when the client equals CLIENTE_NAO_IDENTIFICADO in CAC_PARAMETRO for this empresa
        /// and revenda. Such a client is never checked for an owner change and never receives one.
        /// </summary>
        private bool ClienteNaoIdentificado(int empresa, int revenda, int cliente)
        {
            return DbContext.ObterScalar<int>(
                "SELECT COUNT(*) FROM CAC_PARAMETRO CP WHERE CP.EMPRESA = :empresa AND CP.REVENDA = :revenda and CP.CLIENTE_NAO_IDENTIFICADO = :cliente ",
                new
                {
                    empresa,
                    revenda,
                    cliente
                }) > 0;
        }

        /// <summary>
        /// Order of steps: validate the owner confirmation (this may throw before any write), check
        /// the chassi, check that the atendimento exists, load the ficha de seguimento, update
        /// OFI_ATENDIMENTO, then either swap the owner or create the ficha proprietário.
        /// </summary>
        public void VincularVeiculoAtendimento(VincularVeiculoAtendimentoRequest request)
        {
            ValidarConfirmacaoAlteracaoDeProprietario(request);

            var empresa = request.Empresa;
            var revenda = request.Revenda;
            var contato = request.Contato;
            // The chassi is stored uppercased, while the ficha lookup and the owner swap below use
            // request.Chassi as sent.
            var chassi = request.Chassi?.ToUpper();
            if (String.IsNullOrWhiteSpace(chassi))
            {
                throw new BeltaroParametrosRequestInvalidos("Chassi Inválido!");
            }

            string query = "SELECT COUNT(1) " +
                "FROM OFI_ATENDIMENTO " +
                "WHERE EMPRESA = :empresa " +
                "AND  REVENDA = :revenda " +
                "AND CONTATO = :contato ";

            // Confirms the atendimento exists so the UPDATE never silently affects zero rows.
            if (DbContext.ObterScalar<int>(query, new
            {
                empresa,
                revenda,
                contato
            }) <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Atendimento não encontrado!");
            }

            // The ficha de seguimento supplies the modelo and placa written onto the atendimento;
            // without it the chassi is rejected.
            var chassiAta = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new DTO.Requests.Oficina.FichaSeguimento.ObterFichaSeguimentoRequest() { Chassi = request.Chassi });

            if (chassiAta == null)
            {
                throw new BeltaroParametrosRequestInvalidos($"Chassi {request.Chassi} não cadastrado.");
            }

            string sql = "UPDATE OFI_ATENDIMENTO " +
                    "   SET CHASSI = :chassi," +
                    "       MODELO = :modelo," +
                    "       PLACA = :placa" +
                    " WHERE EMPRESA = :empresa" +
                    "   AND REVENDA = :revenda " +
                    "   AND CONTATO = :contato";

            // Modelo and placa are copied from the ficha, and the placa is uppercased like the
            // chassi.
            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                chassi,
                chassiAta.Modelo,
                Placa = chassiAta.Placa?.ToUpper()
            });

            // Only the exact value "S" swaps the owner. Any other non-empty value skipped the
            // validation above but falls into the else branch.
            if (!string.IsNullOrEmpty(request.ConfirmacaoAlteracaoDeProprietario) && request.ConfirmacaoAlteracaoDeProprietario == "S")
            {
                int codigoCliente = request.Cliente ?? 0;
                if (codigoCliente <= 0)
                    codigoCliente = ObterClienteContato(request.Empresa, request.Revenda, request.Contato);

                // For the unidentified client the method returns after the UPDATE, with no owner
                // swap and no ficha proprietário creation.
                if (ClienteNaoIdentificado(request.Empresa, request.Revenda, codigoCliente))
                    return;

                new OfiFichaProprietarioModulo().TrocaProprietario(new OfiTrocarProprietarioModel()
                {
                    Chassi = request.Chassi,
                    CodigoCliente = codigoCliente
                });
            }
            else
            {
                // Without a swap, a ficha proprietário is created from the atendimento's own data.
                new FuncoesGeraisOficinaModulo(DbContext).CriaFichaProprietarioParaAtendimento(empresa, revenda, contato);
            }
        }
        #endregion VincularVeiculoAtendimento

        /// <summary>
        /// Reads the OS number linked to the atendimento. The INNER JOINs require its contato and
        /// client rows, and the LEFT JOIN lets an atendimento without an OS still be found. The
        /// optional transaction lets the call see uncommitted work of the caller.
        /// </summary>
        public int BuscaNroOSAtendimento(int Empresa, int Revenda, long Contato, DbTransaction dbTransaction = null)
        {
            string sql = @"SELECT
                            OOS.NRO_OS
                          FROM OFI_ATENDIMENTO OA
                        INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OA.EMPRESA 
                                                      AND CC.REVENDA = OA.REVENDA 
                                                      AND CC.CONTATO = OA.CONTATO)
                        INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
                         LEFT JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = OA.EMPRESA 
                                                             AND OOS.REVENDA = OA.REVENDA 
                                                             AND OOS.CONTATO = OA.CONTATO)
                         WHERE OA.EMPRESA = :Empresa 
                           AND OA.REVENDA = :Revenda 
                           AND OA.CONTATO = :Contato";

            return DbContext.ObterScalar<int>(sql, new { Empresa, Revenda, Contato }, dbTransaction);
        }
        /// <summary>
        /// PermissaoFuncao927 starts as 'S' and becomes 'N' only when all of these hold: the
        /// revenda has AUTOSHOP_APROVACAO_PECA = 'S' (a null value counts as 'N'), a non-zero user
        /// is given, the contato has a requested part whose GER_APROVACAO is still undecided
        /// (APROVADO null, read through '!'), and the user lacks function 927.
        /// </summary>
        public ManutencaoAtendimentoPermissaoResult ObterPermissao(int empresa, int revenda, int usuario, long contato, DbTransaction dbTransaction = null)
        {
            var res = new ManutencaoAtendimentoPermissaoResult();
            res.PermissaoFuncao927 = 'S';

            var sql = @"select COALESCE(OP.AUTOSHOP_APROVACAO_PECA, 'N')
                        from OFI_PARAMETRO OP
                        WHERE OP.EMPRESA = :empresa
                        AND OP.REVENDA = :revenda";
            res.AutoshopAprovacaoPeca = DbContext.ExecuteScalar<char>(sql, new { empresa, revenda }, dbTransaction);

            // User 0 returns right after reading the parameter, with the permission left at 'S'.
            if (usuario == 0)
                return res;

            if(res.AutoshopAprovacaoPeca == 'S')
            {
                sql = @"select count(0)
                          from OFI_PECA_SOLICITADA OPS
                         inner join GER_APROVACAO GA on (GA.EMPRESA = OPS.EMPRESA and GA.REVENDA = OPS.REVENDA and GA.APROVACAO = OPS.APROVACAO)
                         where OPS.EMPRESA = :empresa
                           and OPS.REVENDA = :revenda
                           and OPS.CONTATO = :contato
                           and COALESCE(GA.APROVADO,'!') = '!'";
                // Example: one part pending approval and no GER_FUNCAO_USUARIO row for 927 gives
                // counts 1 and 0, so the permission becomes 'N'.
                if(DbContext.ExecuteScalar<int>(sql, new {empresa, revenda, contato}, dbTransaction) > 0)
                {
                    sql = @"select count(0) from GER_FUNCAO_USUARIO GFU WHERE GFU.FUNCAO = 927 AND GFU.USUARIO = :usuario";
                    if(DbContext.ExecuteScalar<int>(sql, new {usuario}, dbTransaction) <= 0)
                    {
                        res.PermissaoFuncao927 = 'N';
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Loads the extended summary row. The client LGPD check runs only when a row is found,
        /// using the key "LIBERA_ATENDOFICINA".
        /// </summary>
        public ResumoAtendimentoResult ObterResumoAtendimento(int empresa, int revenda, long contato)
        {
            ResumoAtendimentoResult resultado = DbContext.Obter<ResumoAtendimentoResult>(SqlObterResumoAtendimento(),
                new { Empresa = empresa, Revenda = revenda, Contato = contato });

            if (resultado != null)
            {
                _fatClienteModulo.VerificaClienteLGPD(resultado.Empresa, resultado.Revenda, resultado.Cliente, "LIBERA_ATENDOFICINA");
            }

            return resultado;
        }

        /// <summary>
        /// Shared SELECT for the summary and the detail. The computed Situacao checks frente de
        /// caixa first (7), then orçado (6), else keeps OA.SITUACAO, so an atendimento that is both
        /// reports 7; DescricaoSituacao follows the same order. In CodigoOrigem the case for 'O'
        /// with situation 1 (28) must come before plain 'O' (27), or it would never match.
        /// PossuiItemSemEstoque is 'True' when any requested part has SITUACAO 4. The fragment ends
        /// without a trailing comma because the summary appends columns that start with one.
        /// </summary>
        private string SqlSelectObterManutencaoAtendimento(){
            return @"SELECT OA.EMPRESA Empresa
	                          ,OA.REVENDA Revenda
	                          ,OA.CONTATO Contato
	                          ,OA.SITUACAO Situacao
	                          ,OA.CHASSI Chassi
	                          ,OA.PLACA Placa
                              ,OA.SERVICO_EXTERNO ServicoExterno
                              ,OA.SERVICO_INTERNO ServicoInterno
                              ,OA.SERVICO_GARANTIA ServicoGarantia
	                          ,FC.CLIENTE Cliente
	                          ,FC.NOME NomeCliente
	                          ,(
	                          case when( coalesce(OOS.SERVICO_EXTERNO, 0) = 8 OR coalesce(OOS.SERVICO_INTERNO, 0) = 8 OR coalesce(OOS.SERVICO_GARANTIA, 0) = 8 )
	                             then 7
                                 WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL 
				                 then 6
	                             else OA.SITUACAO
	                          end
	                          ) Situacao
                              ,(
                              case when( coalesce(OOS.SERVICO_EXTERNO, 0) = 8 OR coalesce(OOS.SERVICO_INTERNO, 0) = 8 OR coalesce(OOS.SERVICO_GARANTIA, 0) = 8 )
                                 then 'FRENTE DE CAIXA'
                                 WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL THEN 'ORÇADO'
                                 else CASE OA.SITUACAO
		                                 WHEN 0 THEN 'ABERTO'
		                                 WHEN 1 THEN 'ORDEM DE SERVIÇO'                                         
		                                 WHEN 8 THEN 'CANCELADO'
		                                 WHEN 9 THEN 'ENCERRADO'
		                                 ELSE 'NÃO IDENTIFICADO'
		                              END
		                      end
	                          ) DescricaoSituacao
                              ,OOS.NRO_OS NroOs
                              ,OO.NRO_ORCAMENTO NroOrcamento
                              ,OOS.KILOMETRAGEM Kilometragem
	                          ,CASE
		                          WHEN OA.ORIGEM = 'P' THEN
			                          32
                                  WHEN OA.ORIGEM = 'O' AND OA.SITUACAO = 1 THEN
			                          28
		                          WHEN OA.ORIGEM = 'O' THEN
			                          27
		                          ELSE
			                          0
	                          END CodigoOrigem
                              ,OS.TIPO_SERVICO_OS TipoServicoOS, 
                              ( SELECT CASE WHEN( COALESCE(COUNT(*),0) > 0 ) THEN 'True' ELSE 'False' END
                                FROM OFI_PECA_SOLICITADA 
                                WHERE EMPRESA = OA.EMPRESA AND REVENDA = OA.REVENDA AND CONTATO = OA.CONTATO AND SITUACAO = 4 ) PossuiItemSemEstoque ";
        }

        /// <summary>
        /// OO joins only an orçamento that has a solicitação in the same empresa and revenda. OS
        /// joins only solicitação 1, which supplies TipoServicoOS.
        /// </summary>
        private string SqlFromObterManutencaoAtendimento() {
            return @"  FROM OFI_ATENDIMENTO OA
                    INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OA.EMPRESA 
                                              AND CC.REVENDA = OA.REVENDA 
                                              AND CC.CONTATO = OA.CONTATO)
                    INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
                     LEFT JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = OA.EMPRESA 
                                                     AND OOS.REVENDA = OA.REVENDA 
                                                     AND OOS.CONTATO = OA.CONTATO)
                    LEFT JOIN OFI_ORCAMENTO OO ON (OA.EMPRESA = OO.EMPRESA 
                                               AND OA.REVENDA = OO.REVENDA 
                                               AND OA.CONTATO = OO.CONTATO
							                   AND EXISTS (SELECT 1 FROM OFI_SOLICITACAO OS 
									                            WHERE OS.NRO_ORCAMENTO = OO.NRO_ORCAMENTO
											                            AND OS.EMPRESA = OA.EMPRESA
											                            AND OS.REVENDA = OA.REVENDA))
                    LEFT JOIN OFI_SOLICITACAO OS ON OS.EMPRESA = OA.EMPRESA
											    AND OS.REVENDA = OA.REVENDA
											    AND OS.CONTATO = OA.CONTATO
											    AND OS.NRO_SOLICITACAO = 1 ";
        }

        /// <summary>
        /// The parameters are bound by name from the anonymous objects the callers pass.
        /// </summary>
        private string SqlWhereObterManutencaoAtendimento() {
            return @" WHERE OA.EMPRESA = :empresa 
                           AND OA.REVENDA = :revenda 
                           AND OA.CONTATO = :contato";
        }

        /// <summary>
        /// The fragments are concatenated directly; the FROM fragment begins with spaces, so the
        /// pieces do not run together.
        /// </summary>
        private string SqlObterManutencaoAtendimento(){
            return SqlSelectObterManutencaoAtendimento() + SqlFromObterManutencaoAtendimento() + SqlWhereObterManutencaoAtendimento();
        }

        /// <summary>
        /// Adds summary columns between the SELECT and FROM fragments and extra joins between the
        /// FROM and WHERE fragments. DtaContato prefers the OS emission date over the contato date,
        /// and DtaFechamento prefers the OS closing time over the contato closing date.
        /// </summary>
        private string SqlObterResumoAtendimento()
        {
            return $@"{SqlSelectObterManutencaoAtendimento()}
                         ,COALESCE(OOS.DTA_EMISSAO, CC.DTA_CONTATO) DtaContato,
                         CC.USUARIO_ABRIU UsuarioAbriu,
                         GUA.NOME NomeUsuarioAbriu,
                         OA.DTA_AGENDAMENTO DtaAgendamento,
                         CC.USUARIO_ENCAMINHADO UsuarioEncaminhado,
                         GUE.NOME NomeUsuarioEncaminhado,
                         FC.DDD_CELULAR DddCelular,
                         FC.CELULAR,
                         CC.ORIGEM_TRAFEGO MidiaAtracao,
                         OT.DES_ORIGEM_TRAFEGO DescricaoMidiaAtracao,
                         COALESCE(OOS.DTA_HORA_ENCERRAMENTO, CC.DTA_FECHAMENTO) DtaFechamento 
                         {SqlFromObterManutencaoAtendimento()}
                         LEFT JOIN GER_USUARIO GUA ON (GUA.USUARIO = CC.USUARIO_ABRIU)
                         LEFT JOIN GER_USUARIO GUE ON (GUE.USUARIO = CC.USUARIO_ENCAMINHADO)
                         LEFT JOIN CAC_ORIGEM_TRAFEGO OT on (CC.EMPRESA = OT.EMPRESA and CC.ORIGEM_TRAFEGO = OT.ORIGEM_TRAFEGO)
                         {SqlWhereObterManutencaoAtendimento()}";
        }

        /// <summary>
        /// Same query and LGPD check as the summary, minus the extra columns. It also sets
        /// IntegracaoBeltaroPromoAtiva from the licensing check for "ILP" on the empresa, and it
        /// accepts a caller's transaction.
        /// </summary>
        public ManutencaoAtendimentoResult ObterManutencaoAtendimento(int empresa, int revenda, long contato, DbTransaction dbTransaction = null)
        {
            ManutencaoAtendimentoResult resultado = DbContext.Obter<ManutencaoAtendimentoResult>(SqlObterManutencaoAtendimento(),
                new { Empresa = empresa, Revenda = revenda, Contato = contato }, dbTransaction);

            if (resultado != null)
            {
                _fatClienteModulo.VerificaClienteLGPD(resultado.Empresa, resultado.Revenda, resultado.Cliente, "LIBERA_ATENDOFICINA");

                resultado.IntegracaoBeltaroPromoAtiva = ChaveMelveLinModulo.ProdutoLiberado(empresa, "ILP");
            }

            return resultado;
        }

        /// <summary>
        /// Parts of the atendimento ordered by solicitação. All optional filters are passed as
        /// parameters even when null; ObterManutencaoAtendimentoPecasQuery decides which of them
        /// appear in the SQL.
        /// </summary>
        public IList<ManutencaoAtendimentoPecasItem> ObterManutencaoAtendimentoPecas(
            int empresa,
            int revenda,
            long contato,
            int? kit = null,
            IDbTransaction Transaction = null,
            long? TopmotiveIdCesta = null,
            int? nroSolicitacao = null)
        {
            string sql = ObterManutencaoAtendimentoPecasQuery(kit, TopmotiveIdCesta, nroSolicitacao) +
                $" ORDER BY OPS.NRO_SOLICITACAO ";

            return DbContext.ObterLista<ManutencaoAtendimentoPecasItem>(sql,
                    new
                    {
                        empresa,
                        revenda,
                        contato,
                        kit,
                        TopmotiveIdCesta,
                        nroSolicitacao
                    }, Transaction);
        }

        /// <summary>
        /// Paged parts list. Only the solicitação number is taken from DadosAdicionais, and the
        /// null-conditional access lets a request without it query with no number. Paging orders by
        /// OPS.NRO_SOLICITACAO.
        /// </summary>
        public SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado> ObterPecasPaginado(
            SQLPaginacaoRequest<ManutencaoAtendimentoPecasItemFiltro, DadosAdicionaisManutencaoAtendimentoPecas> request)
        {
            string sql = ObterManutencaoAtendimentoPecasQuery(nroSolicitacao: request?.DadosAdicionais?.NroSolicitacao);

            return new SQLPaginacao().SQLPaginationExecute<ManutencaoAtendimentoPecasItemFiltro, DadosAdicionaisManutencaoAtendimentoPecas, ManutencaoAtendimentoPecasItemPaginado>(
                request,
                sql,
                true,
                "OPS.NRO_SOLICITACAO");
        }

        /// <summary>
        /// Same paging as ObterPecasPaginado, but over the rejected-parts query.
        /// </summary>
        public SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado> ObterPecasRejeitadas(
            SQLPaginacaoRequest<ManutencaoAtendimentoPecasItemFiltro, DadosAdicionaisManutencaoAtendimentoPecas> request)
        {
            string sql = ObterManutencaoAtendimentoPecasRejeitadasQuery(request?.DadosAdicionais?.NroSolicitacao);

            return new SQLPaginacao().SQLPaginationExecute<ManutencaoAtendimentoPecasItemFiltro, DadosAdicionaisManutencaoAtendimentoPecas, ManutencaoAtendimentoPecasItemPaginado>(
                request,
                sql,
                true,
                "OPS.NRO_SOLICITACAO");
        }
    }
}
#pragma warning restore CS0612 // Tipo ou membro obsoleto
