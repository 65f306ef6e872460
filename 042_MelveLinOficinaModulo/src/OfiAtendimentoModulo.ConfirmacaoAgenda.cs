/*
 * Reads and updates OFI_ATENDIMENTO rows, each identified by the triple EMPRESA, REVENDA and
 * CONTATO, through DbContext with named bind parameters. The select methods join contact, client,
 * vehicle, colour, model and salesperson tables to fill report and response models. The update
 * methods write the scheduling confirmation, the SG_PADRAO/EXEMPLO pair or the whole scheduling
 * record. Many methods take an optional transaction and pass it straight to DbContext, so a caller
 * can group several of them; ConfirmarAgendamento, ConfirmarHorario and the validation helpers run
 * without one. ConfirmarHorario relies on AgendamentoMecanicoPermitido, HorarioValidoMecanico
 * relies on ValidaDiaUtil, and ObterTransacaoPorTipoServico falls back from department transaction
 * types to parameter defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using AspNetCore.Reporting;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Relatorios;
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento;
using QRCoder;
using MelveLin.DTO.Models.Cac;
using Microsoft.CSharp;
using MelveLin.Infra;
using MelveLin.DTO.Interfaces.Oficina; 

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {

        /// <summary>
        /// Builds the data set for the vehicle authorisation report of one attendance contact. It
        /// passes the three key values as named parameters, which must match :empresa, :revenda and
        /// :contato in the SQL.
        /// </summary>
        public RelAutorizacaoDadosVeiculo ObterOfiAtendimentoRelatorio(int empresa, int revenda, long contato)
        {
            // The comma-separated tables act as inner joins, so a row comes back only when
            // matching salesperson, price policy, department, contact and model rows all exist.
            // POLITICA and DEPTO supply no columns and only filter the row. OFI_FICHA_SEGUIMENTO
            // is left-joined, so DesCor comes out null when the chassis has no record there,
            // because fic.cor is then null inside the subquery.
            var sql = $@"SELECT ATENDE.CHASSI Chassi,
                                  ATENDE.MODELO Modelo,
                                  ATENDE.COD_FROTA CodFrota,
                                  ATENDE.PLACA Placa,
                                  ATENDE.KILOMETRAGEM Km,
                                  ATENDE.ANO_FABRICACAO AnoFabricacao,
                                  ATENDE.ANO_MODELO AnoModelo,
                                  (select DES_COR FROM VEI_COR 
                                  where vei_cor.empresa = atende.empresa and fic.cor = vei_cor.cor) DesCor,
                                  MOD.DES_MODELO DesModelo,
                                  CONTATO.DTA_CONTATO DtaContato,
                                  VEND.NOME NomeVendedor
                                  FROM OFI_ATENDIMENTO ATENDE 
                                  left outer join OFI_FICHA_SEGUIMENTO FIC on (FIC.CHASSI = ATENDE.CHASSI) , 
                                  FAT_VENDEDOR VEND, OFI_POLITICA_PRECO POLITICA, GER_DEPARTAMENTO DEPTO, CAC_CONTATO CONTATO, VEI_MODELO MOD 
                           WHERE ATENDE.EMPRESA = :empresa and 
                                  ATENDE.REVENDA = :revenda and 
                                  ATENDE.CONTATO = :contato and 
                                  VEND.EMPRESA = ATENDE.EMPRESA and 
                                  VEND.REVENDA = ATENDE.REVENDA and 
                                  VEND.VENDEDOR = ATENDE.VENDEDOR and 
                                  POLITICA.EMPRESA = ATENDE.EMPRESA and 
                                  POLITICA.REVENDA = ATENDE.REVENDA and 
                                  POLITICA.POLITICA_PRECO = ATENDE.POLITICA_PRECO and 
                                  DEPTO.EMPRESA = ATENDE.EMPRESA and 
                                  DEPTO.REVENDA = ATENDE.REVENDA and 
                                  DEPTO.DEPARTAMENTO = ATENDE.DEPARTAMENTO and 
                                  CONTATO.EMPRESA = ATENDE.EMPRESA and 
                                  CONTATO.REVENDA = ATENDE.REVENDA and 
                                  CONTATO.CONTATO = ATENDE.CONTATO and 
                                  MOD.EMPRESA = ATENDE.EMPRESA and 
                                  MOD.MODELO = ATENDE.MODELO";

            return DbContext.Obter<RelAutorizacaoDadosVeiculo>(sql,
                new { empresa, revenda, contato });
        }

        /// <summary>
        /// Busca Dados do agendamento - OFI327/OFI328
        /// </summary>
        public ObterDadosAgendamentoResponse ObterDadosAgendamento(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {
            // The left join to NIS_SB_POSICAO keeps the attendance row even when it has no
            // position record; Posicao is then null.
            string select = $@"SELECT OA.DTA_CONFIRMACAO_AGENDAMENTO DataConfirmacaoAgendamento,
                                  OA.ID_AGENDAMENTO_SB IdAgendamentoSB,
                                  OA.CONTATO Contato,
                                  OA.DTA_AGENDAMENTO DataAgendamento,
                                  NPOS.POSICAO Posicao
                             FROM OFI_ATENDIMENTO OA LEFT OUTER JOIN NIS_SB_POSICAO NPOS ON (OA.EMPRESA = NPOS.EMPRESA AND OA.REVENDA = NPOS.REVENDA AND OA.CONTATO = NPOS.CONTATO)
                            WHERE OA.EMPRESA = :Empresa
                              AND OA.REVENDA = :Revenda
                              AND OA.CONTATO = :Contato";

            // Passing the caller's transaction lets this read see rows written earlier in the same
            // transaction and not yet committed.
            return DbContext.Obter<ObterDadosAgendamentoResponse>(select,
                                   new { Empresa, Revenda, Contato }, transaction);
        }

        /// <summary>             
        /// Confirmar data do agendamento - OFI327/OFI328
        /// </summary>        
        public void ConfirmarDataAgendamento(int Empresa, int Revenda, long Contato, int Usuario, IDbTransaction transaction = null)
        {
            // The date value is SQL text returned by CNPUtils.PreparaSqlGravaData(null) and
            // interpolated into the statement, while the user is bound as a parameter. There is no
            // check for an earlier confirmation, so each call overwrites the stored date and user.
            // ConfirmarAgendamento, by contrast, keeps the first confirmation.
            string update = $@" update OFI_ATENDIMENTO
                                      set DTA_CONFIRMACAO_AGENDAMENTO = {CNPUtils.PreparaSqlGravaData(null)},
                                          USU_CONFIRMACAO_AGENDAMENTO = :Usuario
                                    where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and CONTATO = :Contato ";

            DbContext.Execute(update, new { Empresa, Revenda, Contato, Usuario }, transaction);
        }

        /// <summary>
        /// Binds the whole model as parameters. AlteraSGPadraoModel therefore needs properties
        /// named SgPadrao, Exemplo, Empresa, Revenda and Contato. DesvincularSgPadrao clears the
        /// same two columns.
        /// </summary>
        public void AlteraSgPadrao(AlteraSGPadraoModel parametros, IDbTransaction transaction = null)
        {
            string update = @"Update OFI_ATENDIMENTO Set
                                SG_PADRAO = :SgPadrao,
                                EXEMPLO = :Exemplo
                            Where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and CONTATO = :Contato";

            DbContext.Execute(update, parametros, transaction);
        }

        public void AtualizarOfiAtendimentoAgendamento(OfiAtendimento request, IDbTransaction transaction = null)
        {
            // Every listed column is overwritten from the request, including null properties. A
            // caller changing one field must therefore send the full current record, or the other
            // columns get blanked. The key columns appear only in the WHERE clause and are never
            // changed.
            string update = $@" update OFI_ATENDIMENTO
                                      set ORIGEM =                    :Origem,
                                          SITUACAO =                  :Situacao,
                                          CLIENTE_EMISSAO_NF =        :ClienteEmissaoNf,
                                          CLIENTE_FATURAMENTO =       :ClienteFaturamento,
                                          CHASSI =                    :Chassi,
                                          PLACA =                     :Placa,
                                          ANO_FABRICACAO =            :AnoFabricacao,
                                          ANO_MODELO =                :AnoModelo,
                                          VENDEDOR =                  :Vendedor,
                                          VENDEDOR_AGENDADO =         :VendedorAgendado,
                                          POLITICA_PRECO =            :PoliticaPreco,
                                          MODELO =                    :Modelo,
                                          DEPARTAMENTO =              :Departamento,
                                          KILOMETRAGEM =              :Kilometragem,
                                          DTA_AGENDAMENTO =           :DtaAgendamento,
                                          DTA_PREVISTA =              :DtaPrevista,
                                          DTA_TERMINO =               :DtaTermino,
                                          STATUS =                    :Status,
                                          RETORNO =                   :Retorno,
                                          USUARIO =                   :Usuario,
                                          BRIRAZO_SOLICITACAO =       :BrirazoSolicitacao,
                                          TRANSPORTE_ALTERNATIVO =    :TransporteAlternativo,
                                          CLIENTE_RENNOTIA =               :ClienteRennotia,
                                          ENDERECO_RECOLHA =          :EnderecoRecolha,
                                          ENDERECO_ENTREGA =          :EnderecoEntrega,
                                          TIPO_RECEPCAO =             :TipoRecepcao,
                                          TIPO_ENTREGA =              :TipoEntrega,
                                          HORARIO_ESPECIAL =          :HorarioEspecial,
                                          OBS_OUTROS =                :ObsOutros,
                                          HORARIO_ESPECIAL_RECEPCAO = :HorarioEspecialRecepcao,
                                          HORARIO_RECOLHA =           :HorarioRecolha,
                                          DTA_TRANS_ALTERNATIVO =     :DtaTransAlternativo,
                                          LAVAR_CARRO =               :LavarCarro,
                                          CLIENTE_AGUARDA =           :ClienteAguarda,
                                          CONTATO_BOUTIQUE =          :ContatoBoutique,
                                          PRECISA_TESTE_RODAGEM =     :PrecisaTesteRodagem,
                                          CLIENTE_EMISSAO_NF_S =      :ClienteEmissaoNfs,
                                          CLIENTE_FATURAMENTO_S =     :ClienteFaturamentoS,
                                          AGENDAMENTO_FLYCHAT =       :AgendamentoFlychat,
                                          COLABORACAO_VENDA =         :ColaboracaoVenda,
                                          AGENDAMENTO_INSPECAO =      :AgendamentoInspecao,                                          
                                          VEICULO_REBOCADO =          :VeiculoRebocado,
                                          OBSERVACAO =                :Observacao,
                                          OBS_CUSTOS =                :ObsCustos,
                                          OBS_PECAS =                 :ObsPecas
                                    where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and CONTATO = :Contato ";

            // Parameter names are resolved from OfiAtendimento property names, so renaming a
            // property breaks the matching :name binding.
            DbContext.Execute(update, request, transaction);
        }

        /// <summary>
        /// Procura os contatos de OS (ativos), porém não estão associados a OS - OFI331/333
        /// </summary>
        public List<ProcurarAberturaOSResponse> ProcurarAberturaOS(ProcurarAberturaOSModel pFiltro, IDbTransaction transaction = null)
        {

            // The base filter keeps only attendances with ORIGEM 'O' and SITUACAO 0. It drops
            // clients that have an LGPD row where LIBERA_ATENDOFICINA is 'N' or null and
            // DIREITO_ESQUECIMENTO is 'S'. A null DIREITO_ESQUECIMENTO counts as 'N', so such a
            // client is not excluded.
            string select = $@" select ATENDE.CONTATO as Contato,
                                   CONTATO.DTA_CONTATO as DtaContato,
                                   CLIENTE.NOME as Nome,
                                   ATENDE.PLACA as Placa,
                                   ATENDE.COD_FROTA as CodFrota,
                                   VENDE.NOME as NomeVendedor,
                                   ATENDE.CHASSI as Chassi
                              from OFI_ATENDIMENTO ATENDE
                             inner join CAC_CONTATO CONTATO on (CONTATO.EMPRESA = ATENDE.EMPRESA and
                                                                CONTATO.REVENDA = ATENDE.REVENDA and
                                                                CONTATO.CONTATO = ATENDE.CONTATO)
                             inner join FAT_CLIENTE CLIENTE on (CLIENTE.CLIENTE = CONTATO.CLIENTE)
                             inner join FAT_VENDEDOR VENDE on (VENDE.EMPRESA = ATENDE.EMPRESA and
                                                               VENDE.REVENDA = ATENDE.REVENDA and
                                                               VENDE.VENDEDOR = ATENDE.VENDEDOR)
                             where ATENDE.ORIGEM = 'O'
                               and ATENDE.SITUACAO = 0
                               and not exists (select 1
                                                 from FAT_CLIENTE_LGPD
                                                where EMPRESA = CONTATO.EMPRESA
                                                  and REVENDA = CONTATO.REVENDA
                                                  and CLIENTE = CONTATO.CLIENTE
                                                  and (LIBERA_ATENDOFICINA = 'N' or LIBERA_ATENDOFICINA is null)
                                                  and coalesce(DIREITO_ESQUECIMENTO, 'N') = 'S') ";

            if (!(pFiltro.TodosContatos ?? false))
            {
                select += @" and ATENDE.EMPRESA = :Empresa 
                          and ATENDE.REVENDA = :Revenda ";

                // Each optional filter is appended only when its value is present, and each is
                // bound by name from pFiltro. Example: Contato 5 and an empty Placa add only the
                // CONTATO condition.
                if (pFiltro.Contato.HasValue)
                {
                    select += @" and ATENDE.CONTATO = :Contato ";
                }

                if (pFiltro.Cliente != null)
                {
                    select += @" and CONTATO.CLIENTE = :Cliente ";
                }

                if (!string.IsNullOrEmpty(pFiltro.Placa))
                {
                    select += @" and ATENDE.PLACA = :Placa ";
                }
            }

            // The filter object itself is the parameter source. Properties that are not referenced
            // in the final SQL text are simply not used.
            List<ProcurarAberturaOSResponse> retorno = DbContext.ObterLista<ProcurarAberturaOSResponse>(select, pFiltro, transaction);

            // An empty result is reported to the caller as a BeltaroException rather than an empty
            // list, so callers never receive zero rows.
            if (retorno == null || retorno.Count == 0)
            {
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
            }

            return retorno;
        }

        /// <summary>
        /// Obter detalhes do atende
        /// </summary>
        public ObterDetalhesAberturaOSResponse ObterDetalhesAberturaOS(ObterDetalhesAberturaOSModel pFiltro, IDbTransaction transaction = null)
        {

            // The contact and its client are inner-joined, so a contact without a FAT_CLIENTE row
            // returns nothing. The vehicle record is a left join, so Placa, Modelo and the other
            // OFS fields are null when the chassis has no record there.
            string select = $@" select FC.CLIENTE         as Cliente,
                                   FC.NOME            as Nome,
                                   FC.DDD_TELEFONE    as DDDTelefone,
                                   FC.TELEFONE        as Telefone,
                                   FC.RAMAL           as Ramal,
                                   FC.DDD_CELULAR     as DDDCelular,
                                   FC.CELULAR         as Celular,
                                   OFS.PLACA          as Placa,
                                   OFS.COD_FROTA      as CodFrota,
                                   OFS.MODELO         as Modelo,
                                   OFS.ANO_FABRICACAO as AnoFabricacao,
                                   OFS.ANO_MODELO     as AnoModelo,
                                   OFS.CHASSI         as Chassi,
                                   OA.NRO_VIRADA      as NroVirada,
                                   OA.KILOMETRAGEM    as Kilometragem,
                                   OA.DTA_ENTREGA     as DtaEntrega,
                                   OA.DTA_PREVISTA    as DtaPrevista,
                                   OA.OS_RETRABALHO   as OsRetrabalho,
                                   OA.OS_ORIGEM       as OsOrigem,
                                   OA.SERVICO_ORIGEM  as ServicoOrigem
                              from OFI_ATENDIMENTO OA
                             inner join CAC_CONTATO Contato on (CONTATO.EMPRESA = OA.EMPRESA and
                                                               CONTATO.REVENDA = OA.REVENDA and
                                                               CONTATO.CONTATO = OA.CONTATO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CONTATO.CLIENTE)
                              left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OA.CHASSI)
                             where OA.EMPRESA = :Empresa
                               and OA.REVENDA = :Revenda
                               and OA.CONTATO = :Contato ";

            return DbContext.Obter<ObterDetalhesAberturaOSResponse>(select, pFiltro, transaction);
        }

        /// <summary>
        /// Requires function 335 for the user and throws otherwise. It then reads the current
        /// confirmation and ends in one of three ways. If a confirmation exists, it returns a
        /// message with the stored date. If not, it stamps a new confirmation and returns a success
        /// message. If no attendance row is found, it returns an empty string. The read and the
        /// write run as separate statements without a transaction.
        /// </summary>
        public string ConfirmarAgendamento(ConfirmarAgendamentoModel model)
        {
            if (!UsuariosModulo.getObterUsuarioPossuiFuncao(model.Usuario, 335))
            {
                throw new BeltaroException("Usuário não possui a função 335");
            }

            string select = $@"select DTA_CONFIRMACAO_AGENDAMENTO DtaConfirmacaoAgendamento,
                                  USU_CONFIRMACAO_AGENDAMENTO UsuConfirmacaoAgendamento 
                           from OFI_ATENDIMENTO
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda
                             and CONTATO = :Contato";

            // The result is null when no OFI_ATENDIMENTO row matches the key, which leads to the
            // empty-string return at the end.
            ObterDataUsuarioConfirmacaoAgendamento atendimento = DbContext.Obter<ObterDataUsuarioConfirmacaoAgendamento>(select,
               new { model.Empresa, model.Revenda, model.Contato });

            if (atendimento != null)
            {
                if (atendimento.DtaConfirmacaoAgendamento != null)
                {
                    // An earlier confirmation is reported as a returned message, not an exception,
                    // and the stored date and user are left as they are.
                    return $"Confirmação do agendamento já realizada. - Data/Hora: {atendimento.DtaConfirmacaoAgendamento}";
                }
                else
                {
                    string update = $@"update OFI_ATENDIMENTO
                            set DTA_CONFIRMACAO_AGENDAMENTO = :Data, USU_CONFIRMACAO_AGENDAMENTO = :Usuario
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and CONTATO = :Contato";

                    // The timestamp is DateTime.Now from the application server's clock and is
                    // bound as a parameter. ConfirmarDataAgendamento instead gets its date
                    // expression from CNPUtils.
                    DbContext.Execute(update, new
                    {
                        Data = DateTime.Now,
                        Usuario = model.Usuario,
                        model.Empresa,
                        model.Revenda,
                        model.Contato
                    });

                    return $"Agendamento confirmado com sucesso!";
                }
            }

            // An empty string is returned only when the attendance row was not found; callers can
            // test for it to tell that case apart.
            return "";
        }

        /// <summary>
        /// Validates the start time first and returns the validation message unchanged on failure.
        /// On success it clears REVISAR_AGENDAMENTO on the mechanic's schedule entries at exactly
        /// DtaAgendamento. The update is not filtered by contact, so every entry of that mechanic
        /// at that instant is affected.
        /// </summary>
        public string ConfirmarHorario(ConfirmarHorarioModel model)
        {
            string mensagem = string.Empty;

            if (!AgendamentoMecanicoPermitido(model.Empresa, model.Revenda, model.Contato, model.DtaAgendamento, ref mensagem))
            {
                return mensagem;
            }

            string update = @"update OFI_PROGRAMACAO_OFICINA
                              set REVISAR_AGENDAMENTO = 'N'
                           where EMPRESA  = :Empresa
                             and REVENDA  = :Revenda
                             and MECANICO = :Mecanico
                             and DTA_AGENDAMENTO = :DtaAgendamento";

            DbContext.Execute(update, new
            {
                model.Empresa,
                model.Revenda,
                model.Mecanico,
                model.DtaAgendamento
            });

            return "Horário confirmado com sucesso.";
        }

        /// <summary>
        /// Decides whether a mechanic's booking may start at horario. The earliest allowed start is
        /// the attendance's DTA_TERMINO plus a margin: 10 minutes when
        /// GerMarcaModulo.ObterMarca(empresa, revenda) passes CNPMarcas.VerificaMarca for "VW",
        /// otherwise the value from ObterTempoMinimoAgendaMecanico. mensagem is written only when
        /// the check fails.
        /// </summary>
        public bool AgendamentoMecanicoPermitido(int empresa, int revenda, long contato, DateTime horario, ref string mensagem)
        {
            int minutos;

            if (CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(empresa, revenda), "VW"))
            {
                minutos = 10;
            }
            else
            {
                minutos = ofiParametroModulo.ObterTempoMinimoAgendaMecanico(empresa, revenda);
            }

            // Only rows with a non-null STATUS supply an end date.
            string select = @"select DTA_TERMINO
                           from OFI_ATENDIMENTO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato
                             and STATUS is not null ";

            DateTime dataTerminoOs = DbContext.ObterScalar<DateTime>(select, new
            {
                empresa,
                revenda,
                contato
            });

            // A year of 1 is the default DateTime (DateTime.MinValue). That value is treated as
            // having no end date, so the check is skipped and the booking is allowed.
            if (dataTerminoOs.Year > 1)
            {
                // Example: DTA_TERMINO 14:00 with the 10-minute margin gives 14:10. That is the
                // time shown in the message when the comparison with horario comes out positive.
                DateTime dataPermitida = dataTerminoOs.AddMinutes(minutos);

                if (CNPUtils.CompareDateTime(dataPermitida, horario) > 0)
                {
                    mensagem = $"Agendamento do mecânico não pode iniciar antes da seguinte data/hora: {dataPermitida}";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false when the start date is a Sunday or the calendar marks it as a non-working
        /// day. It also loads the mechanic's shift and break times into mecanicoModel; the value it
        /// returns comes only from the working-day check.
        /// </summary>
        public bool HorarioValidoMecanico(DateTime inicio, DateTime fim, int empresa, int revenda, int mecanico)
        {

            if (!ValidaDiaUtil(empresa, revenda, inicio))
            {
                return false;
            }

            // The subquery selects the schedule linked to the mechanic. Its link condition and
            // closing parenthesis are appended below, so the string must be completed in that
            // order to be valid SQL.
            string select = @"select B.INICIO_INTERVALO1 InicioIntervalo1, B.FINAL_INTERVALO1 FinalIntervalo1, B.INICIO_INTERVALO2 InicioIntervalo2, B.FINAL_INTERVALO2 FinalIntervalo2, B.FINAL_TURNO1 FinalTurno1, B.FINAL_TURNO2 FinalTurno2, B.INICIO_TURNO1 InicioTurno1, B.INICIO_TURNO2 InicioTurno2 from OFI_HORARIO_MECANICO B where B.EMPRESA = (select A.EMPRESA from OFI_MECANICO A where A.EMPRESA = B.EMPRESA and A.REVENDA = B.REVENDA ";

            // On Saturday the mechanic's HORARIO_OFICINA_SAB is used to pick the schedule; on
            // other days HORARIO_OFICINA is used. The day is decided by comparing the DiaDaSemana
            // text with "sábado".
            if (inicio.DiaDaSemana() == "sábado")
            {
                select += "and A.HORARIO_OFICINA_SAB = B.HORARIO_OFICINA ";
            }
            else
            {
                select += "and A.HORARIO_OFICINA = B.HORARIO_OFICINA ";
            }

            select += "and A.EMPRESA = :Empresa and A.REVENDA = :Revenda and A.MECANICO = :Mecanico )";

            HorariosMecanicoModel mecanicoModel = DbContext.Obter<HorariosMecanicoModel>(select, new { Empresa = empresa, Revenda = revenda, Mecanico = mecanico });

            return true;
        }

        /// <summary>
        /// Sunday is rejected before the calendar is consulted. Any other day is rejected only when
        /// gerCalendario.VerificaDiaUtil returns the integer value of SimNao.Nao.
        /// </summary>
        private bool ValidaDiaUtil(int empresa, int revenda, DateTime pData)
        {
            if (pData.DayOfWeek == DayOfWeek.Sunday)
            {
                return false;
            }


            if (gerCalendario.VerificaDiaUtil(empresa, revenda, pData) == (int)SimNao.Nao)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears both SG_PADRAO and EXEMPLO together, undoing AlteraSgPadrao. It takes a
        /// DbTransaction rather than IDbTransaction and passes it as the named transaction
        /// argument.
        /// </summary>
        public void DesvincularSgPadrao(int empresa, int revenda, long contato, DbTransaction dbTransaction = null)
        {
            string update = $@"update OFI_ATENDIMENTO
                           set SG_PADRAO = null,
                               EXEMPLO = null
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato";

            DbContext.Execute(update, new { empresa, revenda, contato }, transaction: dbTransaction);
        }

        /// <summary>
        /// Maps a service type to a transaction type. "I" selects the internal type, "G" the
        /// warranty type, and any other value, null included, selects the external type. The
        /// department-level types for the contact are tried first, then the parameter defaults.
        /// </summary>
        public string ObterTransacaoPorTipoServico(int empresa, int revenda, long contato, string tipoServico, DbTransaction dbTransaction = null)
        {
            BuscaDepartamentoTiposTransacaoModel tipos = BuscaDepartamentoTiposTransacao(empresa, revenda, contato, dbTransaction);
            string tipoTransacao = "";

            switch (tipoServico)
            {
                // Each ternary yields the department value itself, or "" when it is already "", so
                // a null department value stays null here and is handled by the fallback below.
                case "I": tipoTransacao = tipos.TipoTransacaoInt != "" ? tipos.TipoTransacaoInt : ""; break;
                case "G": tipoTransacao = tipos.TipoTransacaoGar != "" ? tipos.TipoTransacaoGar : ""; break;
                default: tipoTransacao = tipos.TipoTransacaoExt != "" ? tipos.TipoTransacaoExt : ""; break;
            }

            // Example: tipoServico "G" with a null TipoTransacaoGar leaves tipoTransacao null. The
            // method then returns TipoTransacaoGarantia from ObterTipoTransacaoParametros, which
            // may itself be null or empty.
            if (tipoTransacao == null || tipoTransacao == "")
            {
                TipoTransacaoParametroModel transacao = ofiParametroModulo.ObterTipoTransacaoParametros(empresa, revenda);

                switch (tipoServico)
                {
                    case "I": tipoTransacao = transacao.TipoTransacaoInterna; break;
                    case "G": tipoTransacao = transacao.TipoTransacaoGarantia; break;
                    default: tipoTransacao = transacao.TipoTransacaoExterna; break;
                }
            }

            return tipoTransacao;
        }

        /// <summary>
        /// Only runs when ContatoPeca is given. It must belong to a parts visit (ORIGEM 'P') in the
        /// same company and store, otherwise a BeltaroException is raised.
        /// </summary>
        public void ValidaContatoPeca(ValidaContatoPecaRequest request)
        {

            if (request.ContatoPeca != null)
            {
                var sql = @"select ATE.CONTATO                             
                      from  OFI_ATENDIMENTO    ATE 
                      WHERE ATE.EMPRESA        = :Empresa
                      and   ATE.REVENDA        = :Revenda
                      and   ATE.ORIGEM         = 'P'
                      and   ATE.CONTATO        = :ContatoPeca ";

                // The request is bound as the parameter object, so it must expose Empresa, Revenda
                // and ContatoPeca properties. A null scalar means no parts-origin row with that
                // contact exists.
                long? contatoPeca = DbContext.ObterScalar<long?>(sql, request);

                if (contatoPeca == null)
                {
                    throw new BeltaroException("Contato Peça não encontrado.");
                }
            }
        }

        /// <summary>
        /// Loads the client, vehicle and scheduling data needed for a pre-order form. The client is
        /// taken from CLIENTE_EMISSAO_NF, not from the contact's client, and both the client and
        /// the CAC_CONTATO row must exist for a row to be returned. The vehicle, colour, model and
        /// current-owner data come from left joins and may be null. The owner join only considers
        /// rows with PROPRIETARIO_ATUAL 'S'.
        /// </summary>
        public ToyPreOSModel ObterOfiAtendimentoPreOSSelrozo(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            var sqlQuery = $@"
                        SELECT FCL.NOME NomeCliente, 
                               FCL.CLIENTE CodigoCliente, 
                               FCL.LOGRADOURO_ENTREGA EnderecoEntrega, 
                               FCL.COMPLEMENTO_ENTREGA ComplementoEntrega, 
                               FCL.CEP_ENTREGA CepEntrega, 
                               FCL.UF_ENTREGA UfEntrega,
                               FCL.BAIRRO_ENTREGA BairroEntrega, 
                               FCL.MUNICIPIO_ENTREGA MunicipioEntrega, 
                               FCL.RECEBE_EMAIL AceitaEmail, 
                               FCL.ACEITA_SMS AceitaSMS, 
                               FCL.FISJUR Fisjur, 
                               FCL.DDD_TELEFONE DddTelefone, 
                               FCL.TELEFONE Telefone, 
                               FCL.DDD_CELULAR DddCelular, 
                               FCL.CELULAR Celular, 
                               FCL.FAX Fax, 
                               FCL.E_MAIL_CASA EmailCasa, 
                               FCL.E_MAIL_TRABALHO EmailTrabalho, 
                               OAT.CHASSI Chassi, 
                               OAT.PLACA Placa, 
                               OAT.OBSERVACAO Observacao, 
                               OFS.ANO_FABRICACAO AnoFabricacao, 
                               OFS.ANO_MODELO AnoModelo, 
                               OFS.DTA_VENDA DtaVenda, 
                               OFS.MOTOR Motor, 
                               CC.MELHOR_TELEFONE MelhorTelefone, 
                               CC.ATIVO_PASSIVO AtivoPassivo,
                               VCO.DES_COR DesCor, 
                               OAT.KILOMETRAGEM Km, 
                               OAT.DTA_AGENDAMENTO DtaAgendamento, 
                               OAT.VENDEDOR_AGENDADO CodigoVendedorAgendado, 
                               OAT.VENDEDOR CodigoVendedor, 
                               OAT.DTA_PREVISTA DtaPrevista, 
                               OAT.OS_RETRABALHO OsRetrabalho, 
                               OAT.CONTATO Contato, 
                               OAT.MODELO Modelo, 
                               VM.DES_MODELO DesModelo, 
                               OAT.COLABORACAO_VENDA ColaboracaoVenda, 
                               OAT.CLIENTE_AGUARDA ClienteAguarda, 
                               OAT.DTA_CONFIRMACAO_AGENDAMENTO DtaConfirmacaoAgendamento, 
                               OFS.TIPO_VEICULO TipoVeiculo, 
                               OAT.USU_CONFIRMACAO_AGENDAMENTO UsuConfirmacaoAgendamento, 
                               OAT.TRANSPORTE_ALTERNATIVO TransporteAlternativo, 
                               OAT.DTA_TRANS_ALTERNATIVO DtaTransporteAlternativo, 
                               VM.MODELO_SELROZO ModeloSelrozo,
                               OFP.VENDEDOR NomeVendedor
                       FROM OFI_ATENDIMENTO OAT 
                       INNER JOIN FAT_CLIENTE FCL ON 
                            OAT.CLIENTE_EMISSAO_NF = FCL.CLIENTE 
                       INNER JOIN CAC_CONTATO CC ON 
                            CC.EMPRESA = OAT.EMPRESA 
                        AND CC.REVENDA = OAT.REVENDA 
                        AND CC.CONTATO = OAT.CONTATO 
                       LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO OFS ON 
                            OFS.CHASSI = OAT.CHASSI 
                       LEFT OUTER JOIN VEI_COR VCO ON 
                            VCO.COR = OFS.COR 
                        AND VCO.EMPRESA = OFS.EMPRESA 
                       LEFT OUTER JOIN VEI_MODELO VM ON 
                            VM.EMPRESA = OAT.EMPRESA 
                        AND VM.MODELO = OAT.MODELO
                       LEFT OUTER JOIN OFI_FICHA_PROPRIETARIO OFP ON 
							OFP.CHASSI = OAT.CHASSI 
						AND OFP.PROPRIETARIO_ATUAL = 'S' 
                       WHERE OAT.EMPRESA = :Empresa 
                         AND OAT.REVENDA = :Revenda 
                         AND OAT.CONTATO = :Contato
                        ";

            return DbContext.Obter<ToyPreOSModel>(sqlQuery, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction: transaction);
        }

        public List<string> ObterOSSConsultadasAtendimento(int pEmpresa, int pRevenda, long pContato, string pChassi)
        {
            // Both the chassis and the contact must match, so a contact whose stored CHASSI
            // differs from pChassi returns an empty list.
            var sqlQuery = $@"
                        select ATENDE.OSS_CONSULTADAS 
                        from OFI_ATENDIMENTO ATENDE 
                        where ATENDE.EMPRESA =  :Empresa
                           and ATENDE.REVENDA = :Revenda
                           and ATENDE.CHASSI  = :Chassi
                           and ATENDE.CONTATO = :Contato
                        ";

            return DbContext.ObterListaScalar<string>(sqlQuery, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, Chassi = pChassi });
        }

        public Boolean PossuiHistorico(int pEmpresa, int pRevenda, long pContato, string pChassi)
        {
            // Adds two counts. The first is service orders linked to other contacts (CONTATO <>
            // :Contato) of the same chassis in the same company and store; the second is
            // conversion records for the chassis in any company. UNION ALL keeps both count rows
            // even when the two counts are equal, which a plain UNION would merge before the sum.
            // Example: 0 service orders plus 2 conversion records gives 2, so the method returns
            // true.
            var sqlQuery = $@"
                        select sum(contador) from (
                             select count(1) contador 
                             from OFI_ATENDIMENTO OA 
                                  inner join OFI_ORDEM_SERVICO OOS 
                                      on OOS.EMPRESA = OA.EMPRESA
                                      and OOS.REVENDA = OA.REVENDA
                                      and OOS.CONTATO = OA.CONTATO  
                             where  OA.EMPRESA =  :Empresa
                                and OA.REVENDA = :Revenda
                                and OA.CHASSI  = :Chassi
                                and OA.CONTATO  <> :Contato
                             union all 
                             select count(1) contador 
                               from OFI_FICHA_CONVERSAO_CAPA 
                              where CHASSI  = :Chassi
                            ) D
                        ";

            // Any total above zero counts as history. Each service order adds one, so one earlier
            // contact with three orders counts as 3.
            return (DbContext.ObterScalar<int>(sqlQuery, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, Chassi = pChassi }) > 0);
        }

        public char? RetornaTipoAtendimento(int empresa, int revenda, long contato)
        {
            // Reads only TIPO_ATENDIMENTO for the key. The nullable char return can represent a
            // null column value.
            var sql = @"SELECT TIPO_ATENDIMENTO FROM OFI_ATENDIMENTO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato ";

            return DbContext.ObterScalar<char?>(sql, new { empresa, revenda, contato });
        }
    }
}
