/*
 * Reads and updates single attendance rows in OFI_ATENDIMENTO, each addressed by the empresa,
 * revenda and contato key, mostly through one SQL statement per method run on the shared
 * DbContext. Delivery rescheduling links attendances to an origin attendance through
 * CONTATO_ORIGEM, and several methods read or write the delivery date and the ENTREGA_REAGENDADA
 * flag across that chain. Methods that take an optional IDbTransaction pass it on, so callers can
 * group several updates in one unit of work; methods without that parameter run outside any caller
 * transaction. The screen-setup methods pick which frame to prepare from the origin code.
 * VerificaIndicadorPresenca combines revenda settings, the client's state and the counter module's
 * data to create or complete the additional billing record for origin 'P'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Interfaces.Fabrica.Lorneren;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Lorneren;
using MelveLin.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        public void AtualizaAgendaFordEnviada(int empresa, int revenda, long contato, char? agendaFordEnviada, char? situacaoAgendamento = null, bool usaAgendamento = false, IDbTransaction transaction = null)
        {
            // The SET list starts with the sent-agenda flag only; the scheduling situation is
            // appended below just when asked for.
            var sql = @"UPDATE OFI_ATENDIMENTO
                                    set AGENDA_FORD_ENVIADA = :agendaFordEnviada ";

            // situacaoAgendamento is always bound as a parameter, but it only reaches the table
            // when usaAgendamento is true; with false, SITUACAO_AGENDAMENTO keeps its current
            // value whatever was passed.
            if (usaAgendamento)
            {
                sql += " , SITUACAO_AGENDAMENTO = :situacaoAgendamento ";
            }

            // The WHERE clause starts with no leading space, so it relies on the trailing space
            // left by the previous fragment.
            sql += @"where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato";

            DbContext.Execute(sql, new { empresa, revenda, contato, agendaFordEnviada, situacaoAgendamento }, transaction);
        }

        public int? RetornaVendedorAgendado(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Reads the seller scheduled for the attendance as a nullable int, so a NULL column
            // comes back as null instead of zero.
            return DbContext.ObterScalar<int?>(@"SELECT VENDEDOR_AGENDADO
                                                     from OFI_ATENDIMENTO
                                                    where EMPRESA = :empresa
                                                      and REVENDA = :revenda
                                                      and CONTATO = :contato",
                   new { empresa, revenda, contato }, transaction);
        }

        public string RetornaEntregaReagendada(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Reads the ENTREGA_REAGENDADA flag as text for the one attendance named by the key.
            return DbContext.Obter<string>(@"select ENTREGA_REAGENDADA 
                          from OFI_ATENDIMENTO 
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato",
                            new { empresa, revenda, contato }, transaction);
        }

        public long RetornaContatoOrigem(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Returns the origin attendance this one was created from; for an attendance that is
            // its own origin the value equals the contato passed in.
            return DbContext.ObterScalar<long>(@"select CONTATO_ORIGEM from OFI_ATENDIMENTO
                                                   where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato",
                                                  new { empresa, revenda, contato }, transaction);
        }

        public int RetornaSituacaoOs(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Returns the attendance situation as a plain int; callers compare it against
            // situation codes such as those used by AlteraSituacaoAtendimentoNaoCancelada.
            return DbContext.ObterScalar<int>(@"select SITUACAO from OFI_ATENDIMENTO 
                                                   where EMPRESA = :empresa
                                                     and REVENDA = :revenda
                                                     and CONTATO = :contato",
                                                  new { empresa, revenda, contato }, transaction);
        }

        public void AtualizaDataEntregaNullContatoOrigem(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // The attendance cleared is not the one passed in but its origin, and the origin is
            // looked up in CAC_CONTATO, not in OFI_ATENDIMENTO; if that lookup finds no row the
            // subquery yields NULL and nothing is updated.
            DbContext.Execute(@"UPDATE OFI_ATENDIMENTO set DTA_ENTREGA = NULL
                                      where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and CONTATO = (select CONTATO_ORIGEM from CAC_CONTATO
                                                        where EMPRESA = :empresa
                                                          and REVENDA = :revenda
                                                          and CONTATO = :contato)", new { empresa, revenda, contato }, transaction);
        }

        public void AtualizaEntregaReagendadaNContatoOrigem(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Clears the rescheduled flag on only one attendance: the one with the highest CONTATO
            // among those that share the given attendance's origin and still have
            // ENTREGA_REAGENDADA = 'S'. Example: with origin 10 and attendances 11 and 12 both
            // flagged 'S', calling with 11 sets 12 to 'N' and leaves 11 untouched. If no
            // attendance in the chain is flagged, MAX returns NULL and no row changes.
            DbContext.Execute(@"update OFI_ATENDIMENTO set ENTREGA_REAGENDADA = 'N'
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and CONTATO = (select MAX(oa.CONTATO) from OFI_ATENDIMENTO oa
                                                            where oa.EMPRESA = :empresa
                                                              and oa.REVENDA = :revenda
                                                              and oa.ENTREGA_REAGENDADA = 'S'
                                                              and oa.CONTATO_ORIGEM = (select ofa.CONTATO_ORIGEM from OFI_ATENDIMENTO ofa 
                                                                                        where ofa.EMPRESA = :empresa
                                                                                          and ofa.REVENDA = :revenda
                                                                                          and ofa.CONTATO = :contato))",
                                                    new { empresa, revenda, contato }, transaction);
        }

        public void AtualizaRevistarEntregaN(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Only attendances marked AGENDAMENTO_ENTREGA = 'S' get REVISAR_ENTREGA reset; for any
            // other attendance the statement changes zero rows without error.
            DbContext.Execute(@" update OFI_ATENDIMENTO 
                           set REVISAR_ENTREGA = 'N' 
                         where AGENDAMENTO_ENTREGA = 'S' 
                           and EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato ",
                                                             new { empresa, revenda, contato }, transaction);
        }

        public void AtualizaDtaEntrega(int empresa, int revenda, long contato, DateTime? dtaPrevista, IDbTransaction transaction)
        {
            // The extra CONTATO_ORIGEM = :contato condition restricts the update to an attendance
            // that is its own origin; for an attendance created from another one this changes
            // nothing. The transaction parameter has no default here, so callers must pass one,
            // possibly null.
            DbContext.Execute(@"update OFI_ATENDIMENTO set DTA_ENTREGA = :dtaPrevista
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and CONTATO = :contato
                                                and CONTATO_ORIGEM = :contato", new { empresa, revenda, contato, dtaPrevista }, transaction);
        }

        public void AtualizaDtaEntregaComEntregaReagendada(int empresa, int revenda, long contato, DateTime? dtaPrevista, IDbTransaction transaction = null)
        {
            // Updates every attendance whose origin is the given contato and whose delivery was
            // rescheduled, so one call can change several rows; the origin row itself is only
            // included if it also carries the 'S' flag.
            DbContext.Execute(@"UPDATE OFI_ATENDIMENTO set DTA_ENTREGA = :dtaPrevista
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and CONTATO_ORIGEM = :contato
                                                and ENTREGA_REAGENDADA = 'S'", new { empresa, revenda, contato, dtaPrevista }, transaction);
        }

        public string BuscaOrigemAgendaLANRERIA(int empresa, int revenda, long contato)
        {
            // Reads the online-agenda origin column for one attendance; this query takes no
            // transaction, so it does not see uncommitted changes made inside a caller's
            // transaction.
            var sql = @"select ORIGEM_AGENDA_ONLINE_LANRERIA
                                        from OFI_ATENDIMENTO 
                                        where EMPRESA = :empresa
                                          and REVENDA = :revenda
                                          and CONTATO = :contato ";

            return DbContext.ExecuteScalar<string>(sql, new { empresa, revenda, contato });
        }

        public bool ReagendamentoEntrega(int empresa, int revenda, long contato)
        {
            // Counts matching rows that have a rescheduling reason filled in; since the key
            // selects at most one attendance, the result is true exactly when that attendance has
            // a non-null MOTIVO_REAGENDAMENTO.
            var sql = @"select COUNT(*) from OFI_ATENDIMENTO 
                 where EMPRESA = :empresa
                 AND REVENDA = :revenda
                 AND CONTATO = :contato
                 AND MOTIVO_REAGENDAMENTO IS NOT NULL ";

            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato }) > 0;
        }

        public ObterNroOrcSituacao ObterNroOrcamento(int empresa, int revenda, long contato)
        {
            // The LEFT JOIN keeps the attendance row even when no budget qualifies, in which case
            // NroOrcamento and Situacao come back empty. A budget only qualifies when some
            // OFI_SOLICITACAO row in the same empresa and revenda points to its number.
            var sql = @"SELECT OO.NRO_ORCAMENTO NroOrcamento, OO.SITUACAO Situacao
                           FROM OFI_ATENDIMENTO OA
                           LEFT JOIN OFI_ORCAMENTO OO ON (OA.EMPRESA = OO.EMPRESA 
                                                      AND OA.REVENDA = OO.REVENDA 
                                                      AND OA.CONTATO = OO.CONTATO
							                          AND EXISTS (SELECT 1 FROM OFI_SOLICITACAO OS 
								                                      WHERE OS.NRO_ORCAMENTO = OO.NRO_ORCAMENTO
										                                AND OS.EMPRESA = OA.EMPRESA
										                                AND OS.REVENDA = OA.REVENDA))
                           WHERE OA.EMPRESA = :empresa 
                             AND OA.REVENDA = :revenda 
                             AND OA.CONTATO = :contato";

            return DbContext.Obter<ObterNroOrcSituacao>(sql, new { empresa, revenda, contato });
        }
        /// <summary>
        /// Searches by plate across every empresa and revenda, not one store, returning attendances
        /// with situation 0 and no scheduling situation set.
        /// </summary>
        public List<ObterAgendamentoPorPlacaResponse> ListarAgendamentosAbertosPorPlaca(string placa)
        {
            // Inner joins drop any attendance without a matching scheduled seller in FAT_VENDEDOR
            // or without its CAC_CONTATO row, so such schedulings are not listed. Results are
            // ordered by empresa, revenda and scheduling date.
            var sql = @"SELECT ATE.EMPRESA Empresa, 
                                  ATE.REVENDA Revenda,
                                  ATE.DTA_AGENDAMENTO DataAgendamento,
                                  ATE.PLACA Placa,  
                                  VEND.NOME NomeConsultor,
                                  CAC.CLIENTE Cliente
                             FROM OFI_ATENDIMENTO ATE,
                                  FAT_VENDEDOR VEND,
                                  CAC_CONTATO CAC
                            WHERE ATE.PLACA = :placa
                              AND ATE.SITUACAO = 0
                              AND VEND.EMPRESA = ATE.EMPRESA
                              AND VEND.REVENDA = ATE.REVENDA
                              AND VEND.VENDEDOR = ATE.VENDEDOR_AGENDADO
                              AND CAC.EMPRESA = ATE.EMPRESA
                              AND CAC.REVENDA = ATE.REVENDA
                              AND CAC.CONTATO = ATE.CONTATO
                              AND ATE.SITUACAO_AGENDAMENTO is null 
                         ORDER BY ATE.EMPRESA , ATE.REVENDA,  ATE.DTA_AGENDAMENTO";

            return DbContext.ObterLista<ObterAgendamentoPorPlacaResponse>(sql, new { placa });
        }
        /// <summary>
        /// Altera a situacao do atendimento somente se a situacao atual for diferente de 8.
        /// </summary>
        public void AlteraSituacaoAtendimentoNaoCancelada(int empresa, int revenda, long contato, int situacao, IDbTransaction transaction = null)
        {
            // When the current situation is 8 the statement matches zero rows and returns
            // silently; callers get no signal that nothing was changed.
            var sql = @"UPDATE OFI_ATENDIMENTO
												SET SITUACAO = :situacao
											WHERE EMPRESA = :empresa AND
												  REVENDA = :revenda AND
												  CONTATO = :contato AND 
                                                  SITUACAO <> 8 ";

            DbContext.Execute(sql, new { empresa, revenda, contato, situacao }, transaction);
        }

        /// <summary>
        /// Consulta o contrato de revisão e o cliente de faturamento do atendimento.
        /// </summary>
        public ConsultaContratoFinalizacaoModel ConsultaContratoFinalizacao(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Both joins are inner, so a row comes back only when the attendance has a payment
            // form whose title carries a revision contract; otherwise no model is found. Several
            // payment titles with contracts could each yield a row.
            var sql = @"SELECT
                            OA.CLIENTE_FATURAMENTO ClienteFaturamento, 
							OA.CHASSI Chassi, 
							FT.CONTRATO_REVISAO ContratoRevisao
                                FROM OFI_ATENDIMENTO OA
                                INNER JOIN OFI_FORMA_PAGAMENTO OFP ON OFP.EMPRESA = OA.EMPRESA AND OFP.REVENDA = OA.REVENDA AND OFP.CONTATO = OA.CONTATO
                                INNER JOIN FIN_TITULO FT ON FT.EMPRESA = OFP.EMPRESA AND FT.REVENDA = OFP.REVENDA AND FT.TITULO = OFP.TITULO AND FT.DUPLICATA = OFP.DUPLICATA AND FT.CONTRATO_REVISAO IS NOT NULL
								WHERE OA.EMPRESA = :empresa
                            AND OA.REVENDA = :revenda
                            AND OA.CONTATO = :contato ";

            return DbContext.Obter<ConsultaContratoFinalizacaoModel>(sql, new { empresa, revenda, contato }, transaction);
   
        }

        public void AlteraPoliticaPrecoAtendimento(int empresa, int revenda, long contato, int politicaPreco)
        {
            // Runs without a transaction parameter, so this price-policy change commits on its own
            // regardless of any transaction the caller has open.
            var sql = @"UPDATE OFI_ATENDIMENTO
												SET POLITICA_PRECO = :politicaPreco
											WHERE EMPRESA = :empresa AND
												  REVENDA = :revenda AND
												  CONTATO = :contato ";

            DbContext.Execute(sql, new { empresa, revenda, contato, politicaPreco });
        }

        public ConfiguraCamposTela ConfiguraCamposTelaOficina(int empresa, int revenda, int usuario, int codigoOrigem, long? contato, IHonParametroModulo modulo = null, ICacContatoModulo moduloContato = null)
        {
            // Fills both parts of the screen setup independently; the origin code decides which
            // part is built and the other stays null.
            var retorno = new ConfiguraCamposTela();
            retorno.ConfiguraTelaAtendimento = ConfiguraTelaAtendimento(empresa, revenda, usuario, codigoOrigem, contato , modulo, moduloContato);
            retorno.ConfiguraTelaRequisicao = ConfiguraTelaRequisicao(empresa, revenda, usuario, codigoOrigem);
            return retorno;
        }

        /// <summary>
        /// Origin codes 20 and 21 prepare the requisition frame; any other code leaves this part
        /// null. Since the attendance codes are 16 to 19, the two sets never overlap: for 17 only
        /// the attendance part is filled, for 20 only the requisition part, and for 5 both are
        /// null.
        /// </summary>
        private ConfiguraCamposTelaRequisicao ConfiguraTelaRequisicao(int empresa, int revenda, int usuario, int codigoOrigem)
        {
            if (codigoOrigem == 20 || codigoOrigem == 21)
            {
                return PreparaFrameRequisicao(empresa, revenda, usuario);
            }
            return null;
        }
        /// <summary>
        /// Origin codes 16 to 19 prepare the attendance frame, passing on the optional parameter
        /// and contact modules; any other origin returns null.
        /// </summary>
        private ConfiguraCamposTelaAtendimento ConfiguraTelaAtendimento(int empresa, int revenda, int usuario, int codigoOrigem, long? contato, IHonParametroModulo modulo = null, ICacContatoModulo moduloContato = null)
        {
            if (codigoOrigem == 16 || codigoOrigem == 17 || codigoOrigem == 18 || codigoOrigem == 19)
            {
                return PreparaFrameAtendimento(empresa, revenda, usuario, contato, modulo, moduloContato);
            }
            return null;
        }
        public void AtualizarAtendimentoSalvarOs(AtualizarAtendimentoSalvarOsRequest request, IDbTransaction transaction = null)
        {
            // Overwrites all fourteen listed columns at once from the request object, whose
            // property names must match the named parameters, including Empresa, Revenda and
            // Contato for the WHERE clause. A caller that only wants to change one field must
            // still supply the current values of the others.
            var sql = @" update OFI_ATENDIMENTO
                                      set 
                                          PRECISA_TESTE_RODAGEM =     :PrecisaTesteRodagem,
                                          LAVAR_CARRO =               :LavarCarro,
                                          AGENDAMENTO_INSPECAO =      :AgendamentoInspecao,
                                          VEICULO_REBOCADO =          :VeiculoRebocado,
                                          POLITICA_PRECO =            :PoliticaPreco,
                                          OFIC_DEDICADA_ATEND_CAMPO = :OficDedicadaAtendCampo,
                                          TIPO_LOG_LOC_PRESTST = :TipoLogLocPrestst,
                                          LOG_LOC_PREST = :LogLocPrest,
                                          BAIRRO_LOC_PREST = :BairroLocPrest,
                                          MUN_LOC_PREST = :MunLocPrest,
                                          SIGLA_UF_LOC_PREST = :SiglaUfLocPrest,
                                          NUM_END_LOC_PREST = :NumEndLocPrest,
                                          CEP_END_LOC_PREST = :CepEndLocPrest,
                                          COMPL_END_LOC_PREST = :ComplEndLocPrest
                                    where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and CONTATO = :Contato ";

            DbContext.Execute(sql, request, transaction);
        }

        public void AtualizaKilometragemNroViradaAtendimento(int empresa, int revenda, long contato, int kilometragem, int nroVirada)
        {
            // Mileage is always written; the rollover count is appended only when positive.
            var sql = @" update OFI_ATENDIMENTO
                                      set 
                                          KILOMETRAGEM = :kilometragem";

            // With nroVirada 0 or negative the column NRO_VIRADA keeps its stored value even
            // though the parameter is still bound. Example: kilometragem 15000 and nroVirada 0
            // updates only KILOMETRAGEM; nroVirada 2 also sets NRO_VIRADA to 2.
            if (nroVirada > 0)
            {
                sql += ", NRO_VIRADA = :nroVirada";
            }

            // Each fragment supplies its own leading space, which keeps the appended pieces from
            // running together.
            sql += " where EMPRESA = :empresa" +
                   "                                      and REVENDA = :revenda" +
                   "                                      and CONTATO = :contato ";

            DbContext.Execute(sql, new { empresa, revenda, contato, kilometragem, nroVirada });
        }

        public void AtualizaLevaPecasSubstAtendimento(int empresa, int revenda, long contato, char levaPecasSubst)
        {
            // Stores the single-character flag for whether replaced parts go with the customer;
            // this runs outside any caller transaction.
            var sql = @" update OFI_ATENDIMENTO
                                      set 
                                          LEVA_PECAS_SUBST = :levaPecasSubst
                            where EMPRESA = :empresa
                                      and REVENDA = :revenda
                                      and CONTATO = :contato ";

            DbContext.Execute(sql, new { empresa, revenda, contato, levaPecasSubst });
        }

        public void AlteraDepartamento(int empresa, int revenda, long contato, int departamentoNovo, IDbTransaction transaction = null)
        {
            // Moves the attendance to another department; the old value is not checked or
            // returned, so callers that need it must read it first with
            // ObterDepartamentoAtendimento.
            var sql = @" update OFI_ATENDIMENTO
                                      set 
                                          DEPARTAMENTO = :departamentoNovo
                            where EMPRESA = :empresa
                                      and REVENDA = :revenda
                                      and CONTATO = :contato ";

            DbContext.Execute(sql, new { empresa, revenda, contato, departamentoNovo }, transaction);
        }

        public void AlteraTipoAgendamento(int empresa, int revenda, long contato, int tipoAgendamento, IDbTransaction transaction = null)
        {
            // Sets the scheduling type code as given, with no check on its range.
            var sql = @" update OFI_ATENDIMENTO
                                      set 
                                          TIPO_AGENDAMENTO = :tipoAgendamento
                            where EMPRESA = :empresa
                                      and REVENDA = :revenda
                                      and CONTATO = :contato ";

            DbContext.Execute(sql, new { empresa, revenda, contato, tipoAgendamento }, transaction);
        }

        public int ObterDepartamentoAtendimento(int empresa, int revenda, long contato)
        {
            // Reads the department as a non-nullable int, so the column is expected to be filled.
            var sql = @"Select DEPARTAMENTO
                           from OFI_ATENDIMENTO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato });
        }

        public ConsultaClienteAtendimentoModel ConsultaClienteAtendimento(int empresa, int revenda, int cliente, long contato)
        {
            // FAT_CLIENTE is joined on CLIENTE_FATURAMENTO_S while the juridical-person data is
            // matched by the cliente argument, not by the attendance's own client. Because that
            // second join is outer, a cliente with no FAT_PESSOA_JURIDICA row still returns the
            // billing client and Fisjur, with the tax fields empty.
            string sql = @"select OFA.CLIENTE_FATURAMENTO ClienteFaturamento, 
                        FPJ.CALCULA_PCC_PECAS CalculaPccPecas, 
                        FPJ.INCIDE_PIS_ST IncidePisSt,
                        FPJ.INCIDE_COFINS_ST IncideCofinsSt,
                        FPJ.INCIDE_CSLL IncideCsll, 
                        FPJ.VAL_BASE_PCC ValBasePcc, 
                        FC.FISJUR Fisjur 
                  from OFI_ATENDIMENTO OFA   
                       inner join FAT_CLIENTE FC on (FC.CLIENTE = OFA.CLIENTE_FATURAMENTO_S) 
                       left outer join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = :cliente)
                      where OFA.EMPRESA = :empresa
                        and OFA.REVENDA = :revenda
                        and OFA.CONTATO = :contato ";

            return DbContext.Obter<ConsultaClienteAtendimentoModel>(sql, new { empresa, revenda, cliente, contato });
        }

        public void VerificaIndicadorPresenca(int empresa, int revenda, long contato, IAtendimentoBalcaoModulo atendimentoBalcaoModulo, OfiAtendimento atendimento = null, bool orcamento = false)
        {
            // Loads the attendance only when the caller did not supply one; a caller that already
            // has it avoids the extra query.
            if (atendimento == null)
            {
                atendimento = new OfiAtendimentoModulo().ObterAtendimento(empresa, revenda, contato);
            }

            int indicadorPresenca = 0;
            // The revenda setting counts as on only when its value is exactly "S".
            var usarPerAcrescimoPartilha = new GerRevendaModulo().ObterValorCampo<string>(empresa, revenda, "USAR_PER_ACRESCIMO_PARTILHA") == "S";
            var formUF = String.Empty;
            var estadoEmpresa = new GerRevendaModulo().ObterUF(empresa, revenda);

            // Without a client for invoice issue, formUF stays empty and is compared as such
            // below.
            if (atendimento.ClienteEmissaoNf.HasValue)
            {
                formUF = FuncoesGerais.RetornaUFCLiente(empresa, revenda, atendimento.ClienteEmissaoNf.Value);
            }
            // The whole update is skipped only when all three hold: the revenda setting is on, the
            // client's state differs from the company's state, and the call is for a budget. Any
            // other combination goes on to record presence and final-consumer data.
            if (!(usarPerAcrescimoPartilha && formUF != estadoEmpresa && orcamento))
            {
                // The returned array is read at positions 0 and 1, so it must have at least two
                // entries: presence indicator first, final-consumer flag second.
                var indPresEConsFinal = atendimentoBalcaoModulo.RetornaIndPresEConsFinal(empresa, revenda, contato, estadoEmpresa);
                // Presence defaults to 1 and is only replaced by a positive value from the array.
                // Example: ["3","S"] gives 3 and 'S'; ["0",""] gives 1 and 'N'.
                indicadorPresenca = 1;

                if (indPresEConsFinal[0].ToInt32OrDefault() > 0)
                {
                    indicadorPresenca = indPresEConsFinal[0].ToInt32OrDefault();
                }
                if (String.IsNullOrEmpty(indPresEConsFinal[1]))
                {
                    indPresEConsFinal[1] = "N";
                }

                // Looks for an existing additional-data record of origin 'P' for this attendance
                // before deciding whether to insert or update.
                RetornaIndicadorEConsumidorModel verificaFatDadoAdicional = new FatDadoAdicionalModulo().RetornaIndicadorEConsumidorPelaOrigem(empresa, revenda, contato, 'P');

                // No record yet, so one is created with the computed indicator and consumer flag.
                if (verificaFatDadoAdicional == null)
                {
                    var insertFatDadoAdicionalModel = new FatDadoAdicionalModel
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Contato = contato,
                        Origem = 'P',
                        ConsumidorFinal = indPresEConsFinal[1].ToChar(),
                        IndicadorPresenca = indicadorPresenca
                    };
                    new FatDadoAdicionalModulo().CriaRegistroFatDadoAdicional(insertFatDadoAdicionalModel);
                }
                else if (verificaFatDadoAdicional.ConsumidorFinal == null || verificaFatDadoAdicional.IndicadorPresenca == null)
                {
                    new FatDadoAdicionalModulo().AtualizaIndicadorEConsumidor(empresa, revenda, contato, 'P', indicadorPresenca, indPresEConsFinal[1].ToChar());
                }
            }
        }

        public int? RetornaEmpresaContato(int empresa, int revenda, long contato)
        {
            // Selects the empresa column itself, so whenever a row matches the result equals the
            // empresa passed in; the call works as an existence test for the attendance key.
            var sql = @" select EMPRESA from OFI_ATENDIMENTO
                      where EMPRESA =  :empresa
                      and   REVENDA =  :revenda
                      and   CONTATO =  :contato";

            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato });
        }

        public void AtualizaNroAtendimentoExterno(int empresa, int revenda, long contato, long nroAtendimentoExterno, int clienteEmissaoNf, IDbTransaction transaction = null)
        {
            // Writes the external attendance number and the client for invoice issue together, so
            // both must be supplied even if only one changes; the client set here is what
            // VerificaIndicadorPresenca later uses to find the client's state.
            var sql = @"UPDATE OFI_ATENDIMENTO
                                SET NRO_ATENDIMENTO_EXTERNO = :nroAtendimentoExterno,
                                    CLIENTE_EMISSAO_NF = :clienteEmissaoNf
                              WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda
                                AND CONTATO = :contato";

            DbContext.Execute(sql, new { empresa, revenda, contato, nroAtendimentoExterno, clienteEmissaoNf }, transaction);
        }
    }
}
