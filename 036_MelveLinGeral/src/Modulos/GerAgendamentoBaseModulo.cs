/*
 * Reads and writes scheduled-job rows in the GER_AGENDAMENTO table through the DbContext inherited
 * from BaseModulo. Reads share one WHERE builder, SqlObterListaAgendamentosMelveLin, and their
 * rows are wrapped in the MelveLin or Autoshop generic models, either as a plain list or as a
 * paged result. Writes go through GravaAgendamentoAutoshop or GravaAgendamentoMelveLin, which can
 * stop for a confirmation when the stored method changes, then GravaAgendamento, which validates
 * and then updates or inserts. A runner calls MarcaAgendaEmExecucao before a job ('L' to 'U') and
 * MarcaAgendaFinalDaExecucao after it. Fixed lists for the frequency, period and option screens
 * are built in memory.
 */
using MelveLin.DTO.Models.Autoshop;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Define as propriedades comuns para Agendamentos do MelveLin e AutoShop
    /// </summary>
    public class GerAgendamentoBaseModulo : BaseModulo
    {

        /// <summary>
        /// Only forwards to the base initializer; it adds no setup of its own.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null) { base.Inicializa(dbContext); }

        /// <summary>
        /// The base constructor runs first, so when no context is passed, Inicializa receives the
        /// DbContext the base already holds.
        /// </summary>
        public GerAgendamentoBaseModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            Inicializa(dbContext ?? this.DbContext);
        }

        #region Agendamentos MelveLin e Autoshop

        /// <summary>
        /// Obtém os Agendamentos indicados no Menu/Contador. Se não encontrar nenhum, retorna uma lista vazia.
        /// </summary>
        public List<GerAgendamentoModel> ObterAgendamentos(int? menu, int? contador = null, string botao = null)
        {
            // A null situacao adds no SITUACAO clause, so rows in every state are returned. When
            // botao is null, only rows whose BOTAO does not start with 'bt' match.
            var resultado = ObterListaAgendamentosMelveLin(null, menu, contador, botao);
            if (resultado == null)
                return new List<GerAgendamentoModel>();

            return resultado;
        }

        /// <summary>
        /// Takes the first row for the menu and counter, whatever its SITUACAO. Because the counter
        /// filter is in the SQL, at most the rows of that one counter are candidates.
        /// </summary>
        public MelveLinGerAgendamentosModel<T> ObterAgendamentosMelveLin<T>(int menu, int contador)
            where T : class
        {
            // The lookup returns a list that may be empty. An empty list means the counter is
            // invalid, and an exception is raised.
            return new MelveLinGerAgendamentosModel<T>(ObterAgendamentos(menu, contador).FirstOrDefault() ?? throw new BeltaroParametrosRequestInvalidos($"Contador indisponível para Agendamento da Extração de dados. Contador inválido: {contador}"));
        }

        /// <summary>
        /// Wraps every matching row of the menu. With no botao, the 'bt%' exclusion applies; with a
        /// botao, only rows with exactly that BOTAO are wrapped. No match gives an empty list, not
        /// an exception.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosMelveLin<T>(int menu, string botao = null) where T : class
        {
            List<MelveLinGerAgendamentosModel<T>> lista = new List<MelveLinGerAgendamentosModel<T>>();
            foreach (var item in ObterAgendamentos(menu, botao: botao))
                lista.Add(new MelveLinGerAgendamentosModel<T>(item));
            return lista;
        }

        public AutshopGerAgendamentosModel<T> ObterAgendamentosAutoshop<T>(int menu, int contador)
            where T : class
        {
            // The Autoshop wrapper raises the same invalid-counter error as the MelveLin
            // lookup.
            return new AutshopGerAgendamentosModel<T>(ObterAgendamentos(menu, contador).FirstOrDefault() ?? throw new BeltaroParametrosRequestInvalidos($"Contador indisponível para Agendamento da Extração de dados. Contador inválido: {contador}"));
        }

        /// <summary>
        /// Only the menu from DadosAdicionais reaches the WHERE builder, so situacao, counter and
        /// botao add no clauses here. The ORDER BY is left off, and "CONTADOR" is handed to the
        /// paging helper as its last argument.
        /// </summary>
        public SQLPaginacaoResultado<AutshopGerAgendamentosModel<R>> ObterAgendamentosAutoshop<R>(SQLPaginacaoRequest<FiltroAgendamentosAutoshopModel, ObterAgendamentosAutoshopModel> request)
             where R : class
        {
            var sql = this.SqlObterListaAgendamentosMelveLin(null, request.DadosAdicionais.Menu, incluirOrderBy: false);
            SQLPaginacaoResultado<GerAgendamentoModel> lista = new SQLPaginacao().SQLPaginationExecute<FiltroAgendamentosAutoshopModel, ObterAgendamentosAutoshopModel, GerAgendamentoModel>(request, sql, true, "CONTADOR");
            // The paging fields are copied unchanged from the helper's result; only the rows are
            // rewrapped, so the totals describe the same rows that end up in Registros.
            var resultado = new SQLPaginacaoResultado<AutshopGerAgendamentosModel<R>>()
            {
                PaginaAtual = lista.PaginaAtual,
                PaginaAnterior = lista.PaginaAnterior,
                PrimeiraPagina = lista.PrimeiraPagina,
                BrirazoPagina = lista.BrirazoPagina,
                Registros = new List<AutshopGerAgendamentosModel<R>>(),
                TotalPaginas = lista.TotalPaginas,
                TotalRegistros = lista.TotalRegistros,
                TotalRegistrosPaginaAtual = lista.TotalRegistrosPaginaAtual
            };

            foreach (var item in lista.Registros)
            {
                AutshopGerAgendamentosModel<R> retorno = new AutshopGerAgendamentosModel<R>(item);
                resultado.Registros.Add(retorno);
            }

            return resultado;
        }

        /// <summary>
        /// Monta a parte comum da execução do Agendamento para qualquer modulo comercial no MelveLin (Autoshop, Banco, etc)
        /// </summary>
        /// <param name="situacao">ExecucaoLiberada/Desativada</param>
        private string SqlObterListaAgendamentosMelveLin(char? situacao, int? menu, int? contador = null, string botao = null, bool incluirOrderBy = true)
        {
            // The BOTAO clause is always present and comes first, so each later clause can safely
            // begin with AND. Example: botao null, menu 5, contador 3 gives " BOTAO NOT LIKE 'bt%'
            // AND MENU = :Menu  AND CONTADOR = :Contador ".
            string filtrosWhere;
            if (string.IsNullOrEmpty(botao))
                filtrosWhere = " BOTAO NOT LIKE 'bt%' ";
            else
                filtrosWhere = " BOTAO = :Botao ";
            // Each clause is added only when its argument has a value. The named parameters must
            // match the anonymous object built in ObterListaAgendamentosMelveLin.
            if (menu.HasValue)
                filtrosWhere += " AND MENU = :Menu ";
            if (situacao.HasValue)
                filtrosWhere += " AND SITUACAO = :Situacao ";
            if (contador.HasValue)
                filtrosWhere += " AND CONTADOR = :Contador ";

            // The aliases map each column to the GerAgendamentoModel property with the same name
            // (NOME_CONFIG becomes NomeConfiguracao), so a new column needs both an alias here and
            // a matching property.
            string sql = @"SELECT 
                            MENU Menu,
                            CONTADOR Contador,
                            FORMULARIO Formulario,
                            PANEL Panel,
                            BOTAO Botao,
                            CONFIGURACAO Configuracao,
                            FREQUENCIA Frequencia,
                            DIA_GERACAO DiaGeracao,
                            HORA_GERACAO HoraGeracao,
                            DIRETORIO Diretorio,
                            ULTIMA_GERACAO UltimaGeracao,
                            EMAIL_DESTINO EmailDestino,
                            PERIODO Periodo,
                            USUARIO Usuario,
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            CORPO_MENSAGEM CorpoMensagem,
                            SITUACAO Situacao,
                            OPCAO_CUSTOMIZAVEL OpcaoCustomizavel,
                            PROGRAMA Programa,
                            NOME_CONFIG NomeConfiguracao,
                            CORPO_NO_ASSUNTO CorpoNoAssunto
                        FROM GER_AGENDAMENTO WHERE " + filtrosWhere;

            // Callers that page the result pass false, so no ORDER BY is appended to the text they
            // wrap.
            if (incluirOrderBy)
                sql += " ORDER BY CONTADOR ";

            return sql;
        }

        /// <summary>
        /// Monta a parte comum da execução do Agendamento para qualquer modulo comercial no MelveLin (Autoshop, Banco, etc)
        /// </summary>
        /// <param name="situacao">ExecucaoLiberada/Desativada</param>
        private List<GerAgendamentoModel> ObterListaAgendamentosMelveLin(char? situacao, int? menu, int? contador = null, string botao = null)
        {
            // Every parameter always gets a value, even when SqlObterListaAgendamentosMelveLin
            // adds no clause for it. The -1 and '*' placeholders are never compared, because a
            // filter clause is only added when the matching argument has a value.
            var filtros = new
            {
                Menu = menu ?? -1,
                Situacao = situacao ?? '*',
                Contador = contador ?? -1,
                Botao = botao
            };

            // The same nullable arguments drive both the clause selection and the parameter
            // object, which keeps the SQL text and the bound values in step.
            string sql = SqlObterListaAgendamentosMelveLin(situacao, menu, contador, botao, incluirOrderBy: true);

            return DbContext.ObterLista<GerAgendamentoModel>(sql, filtros);
        }

        /// <summary>
        /// Reads the stored method name for one menu and counter. The save methods compare it with
        /// the incoming Botao, and an empty or null result means there is nothing to compare.
        /// </summary>
        public string ObterBotao(int menu, int contador)
        {
            string sql = @"SELECT BOTAO FROM GER_AGENDAMENTO WHERE MENU = :menu AND CONTADOR = :contador";
            return DbContext.ObterScalar<string>(sql, new { menu, contador });
        }

        /// <summary>
        /// Obtém todos os agendamentos que possuem próxima geração, ordenados pela próxima geração
        /// </summary>
        public List<GerAgendamentoModel> ObterTodosAgendamentos(char? situacao = null)
        {
            // The menu is null, so rows of every menu are read, still limited by the 'bt%'
            // exclusion and, when given, by situacao.
            var filtrados = ObterListaAgendamentosMelveLin(situacao, null);
            // Rows with no BrirazoGeracao must be removed before sorting, because the comparison
            // reads BrirazoGeracao.Value.
            filtrados.RemoveAll(x => !x.BrirazoGeracao.HasValue);
            // Sorts in ascending order, so the schedule due soonest comes first.
            filtrados.Sort((x, y) => DateTime.Compare(x.BrirazoGeracao.Value, y.BrirazoGeracao.Value));
            return filtrados;
        }

        public GerAgendamentoOpcoesGeracaoModel ObterOpcoesGeracao(char frequencia)
        {
            // Only the intraday case accepts free entry. An unknown letter does not throw: it
            // returns a help text listing the four valid letters and an empty value list.
            switch (frequencia)
            {
                case 'I':
                    return new GerAgendamentoOpcoesGeracaoModel() { AceitaEntradaLivre = true, Ajuda = "Selecione o intervalo de tempo entre o final de uma execução agendada e o início da próxima, no formato hh:mm (passo mínimo de 10 minutos)", Valores = MontaListaIntervalosDeGeracao() };
                case 'D':
                    return new GerAgendamentoOpcoesGeracaoModel() { AceitaEntradaLivre = false, Ajuda = "Na execução diária, não existem parâmetros de configuração da execução", Valores = new List<GerAgendamentoValoresModel>() };
                case 'S':
                    return new GerAgendamentoOpcoesGeracaoModel() { AceitaEntradaLivre = false, Ajuda = "Selecione o dia da semana em que a ação agendada será executada", Valores = MontaListaDeGeracaoSemanal() };
                case 'M':
                    return new GerAgendamentoOpcoesGeracaoModel() { AceitaEntradaLivre = false, Ajuda = "Selecione o dia exato do mês em que a ação agendada será executada, ou selecione 0 para execução no último dia do mês", Valores = MontaListaDeGeracaoMensal() };
                default:
                    return new GerAgendamentoOpcoesGeracaoModel() { AceitaEntradaLivre = false, Ajuda = "Frequencia inválida. Use D = Diario, S = Semanal, M = Mensal ou I = Intradiário.", Valores = new List<GerAgendamentoValoresModel>() };
            }
        }

        /// <summary>
        /// Monta a lista de dias da semana que uma agenda Semanal gera
        /// </summary>
        private List<GerAgendamentoValoresModel> MontaListaDeGeracaoSemanal()
        {
            var resultado = new List<GerAgendamentoValoresModel>();
            // Produces exactly seven entries, one per index 0 through 6, with the text
            // DiaDaSemanaModel gives for each index.
            for (int i = 0; i < 7; i++)
                resultado.Add(new GerAgendamentoValoresModel { Valor = DiaDaSemanaModel.DiaDaSemana(i) });
            return resultado;
        }

        /// <summary>
        /// Monta a lista de dias 0-31 que uma agenda Mensal gera
        /// </summary>
        private List<GerAgendamentoValoresModel> MontaListaDeGeracaoMensal()
        {
            var resultado = new List<GerAgendamentoValoresModel>();
            // Produces 32 entries, "00" through "31". The loop includes 0 so the "0 = last day of
            // the month" option offered in ObterOpcoesGeracao is selectable.
            for (int i = 0; i <= 31; i++)
                resultado.Add(new GerAgendamentoValoresModel { Valor = i.ToString("00") });
            return resultado;
        }

        /// <summary>
        /// Monta a lista de intervalos que uma agenda intradiária gera
        /// </summary>
        private List<GerAgendamentoValoresModel> MontaListaIntervalosDeGeracao()
        {
            var resultado = new List<GerAgendamentoValoresModel>();
            // Entre 00:10 e 00:50 -> Aceita 10 a 10
            for (var m = 10; m < 60; m += 10)
            {
                string textoTempo = $"00:{m}";
                resultado.Add(new GerAgendamentoValoresModel { Valor = textoTempo });
            }
            // Entre 01:00 e 23:00 - De 20 em 20 minutos até 04:40, de meia em meia hora até 08:30 e depois de hora em hora
            for (int hora = 1; hora < 24; hora++)
            {
                // Hours 1-4 step 20 minutes (3 entries each), hours 5-8 step 30 (2 each), and
                // hours 9-23 step 60 (1 each). Together with the five sub-hour entries, the list
                // has 5+12+8+15 = 40 values, ending at "23:00".
                var passo = hora < 9 ? 30 : 60;
                for (int minutos = 0; minutos < 60; minutos += (hora < 5 ? 20 : passo))
                {
                    var textoTempo = hora.ToString("00") + ":" + minutos.ToString("00");
                    resultado.Add(new GerAgendamentoValoresModel { Valor = textoTempo });
                }
            }
            return resultado;
        }

        #endregion

        #region Método para Gravar Agendamentos do Autoshop

        public string GravaAgendamentoAutoshop<T>(AutshopGerAgendamentosModel<T> parametrosAgendamento, AutshopGerAgendamentoMenuModel menu) where T : class
        {
            var gerAgendamento = new GerAgendamentoModel(parametrosAgendamento, parametrosAgendamento.ParametrosFiltro, parametrosAgendamento.TextoParaCorpoDaMensagem, menu);
            // A new schedule (Contador null) skips the check, and so does a request with
            // ForcarAlteracaoDoMetodo set. Otherwise a stored BOTAO that differs from the new one
            // stops the save with a BeltaroException carrying a confirmation dialog that shows
            // both method names.
            if (!parametrosAgendamento.ForcarAlteracaoDoMetodo && parametrosAgendamento.Contador != null)
            {
                string botao = this.ObterBotao(gerAgendamento.Menu, parametrosAgendamento.Contador.Value);
                if (!string.IsNullOrEmpty(botao) && botao != gerAgendamento.Botao)
                    throw new BeltaroException(new BeltaroDialogConfirmationModel(
                                                            "Operação necessita de confirmação",
                                                            "Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?",
                                                            tituloPara: PublicConstants.Tela1,
                                                            pergunta: new List<BeltaroDialogConfirmationPerguntaModel>() { new BeltaroDialogConfirmationPerguntaModel() { Titulo = "Método original:", Pergunta = botao }, new BeltaroDialogConfirmationPerguntaModel() { Titulo = "Novo método:", Pergunta = gerAgendamento.Botao } }
                                                            )
                                                    ) { ExceptionInnerData = null };
            }
            // Reached when there is no conflict, so GravaAgendamento then chooses between update
            // and insert.
            return GravaAgendamento(gerAgendamento);

        }

        #endregion

        #region Método para Gravar Agendamentos das novas Telas MelveLin
        /// <summary>
        /// Passes null for the force flag, so the flag already set on the model decides whether the
        /// method-change confirmation is skipped.
        /// </summary>
        public string GravaAgendamentoMelveLin<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento, MelveLinGerAgendamentoMenuModel menu) where T : class
            => GravaAgendamentoMelveLin(parametrosAgendamento, menu, null);

        public string GravaAgendamentoMelveLin<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento, MelveLinGerAgendamentoMenuModel menu, bool? forcarAlteracaoDoMetodo) where T : class
        {
            // A null argument keeps the model's own flag, and true or false overrides it. The
            // value is written back into the caller's model, so the caller sees the change
            // afterwards.
            parametrosAgendamento.ForcarAlteracaoDoMetodo = forcarAlteracaoDoMetodo ?? parametrosAgendamento.ForcarAlteracaoDoMetodo;
            var gerAgendamento = new GerAgendamentoModel(parametrosAgendamento, parametrosAgendamento.ParametrosFiltro, parametrosAgendamento.TextoParaCorpoDaMensagem, menu);
            // Same rule as the Autoshop path: only an existing counter whose stored, non-empty
            // BOTAO differs from the new one raises the confirmation exception.
            if (!parametrosAgendamento.ForcarAlteracaoDoMetodo && parametrosAgendamento.Contador != null)
            {
                string botao = this.ObterBotao(gerAgendamento.Menu, parametrosAgendamento.Contador.Value);
                if (!string.IsNullOrEmpty(botao) && botao != gerAgendamento.Botao)
                    throw new BeltaroException(new BeltaroDialogConfirmationModel(
                                                            "Operação necessita de confirmação",
                                                            "Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?",
                                                            tituloPara: PublicConstants.Tela1,
                                                            pergunta: new List<BeltaroDialogConfirmationPerguntaModel>() { new BeltaroDialogConfirmationPerguntaModel() { Titulo = "Método original:", Pergunta = botao }, new BeltaroDialogConfirmationPerguntaModel() { Titulo = "Novo método:", Pergunta = gerAgendamento.Botao } }
                                                            )
                                                    ) { ExceptionInnerData = null };
            }
            return GravaAgendamento(gerAgendamento);
        }
        #endregion

        /// <summary>
        /// Adiciona / atualiza o agendamento que tiver na GerAgendamentoModel
        /// </summary>
        public string GravaAgendamento(GerAgendamentoModel gerAgendamento)
        {
            // Validation runs before any lookup and may change the model: it fills a default
            // Programa, replaces an empty Diretorio and shortens Panel. The INSERT or UPDATE below
            // writes these changed values.
            Validacoes(gerAgendamento);
            // A given counter that matches an existing row is updated. A given counter with no row
            // falls through and is inserted with that same counter.
            if (gerAgendamento.Contador.HasValue)
            {
                // Se existir já atualiza
                if (AgendamentoExistente(gerAgendamento))
                    return UpdateAgendamento(gerAgendamento);
            }
            else // Senão gera um novo
                gerAgendamento.Contador = AchaMaximoContador(gerAgendamento) + 1;

            string sql = @"INSERT INTO GER_AGENDAMENTO (MENU, CONTADOR, FORMULARIO, PANEL, BOTAO, CONFIGURACAO, FREQUENCIA,
                            DIA_GERACAO, HORA_GERACAO, DIRETORIO, ULTIMA_GERACAO, EMAIL_DESTINO, PERIODO, USUARIO, EMPRESA, 
                            REVENDA, CORPO_MENSAGEM, SITUACAO, OPCAO_CUSTOMIZAVEL, PROGRAMA, NOME_CONFIG, CORPO_NO_ASSUNTO) 
                        VALUES (:Menu, :Contador, :Formulario, :Panel, :Botao, :Configuracao, :Frequencia,
                            :DiaGeracao, :HoraGeracao, :Diretorio, :UltimaGeracao, :EmailDestino, :Periodo, :Usuario, :Empresa,
                            :Revenda, :CorpoMensagem, :Situacao, :OpcaoCustomizavel, :Programa, :NomeConfiguracao, :CorpoNoAssunto) ";
            // Every one of the 22 columns is bound by property name from the model, so each :Name
            // must match a GerAgendamentoModel property.
            var result = DbContext.Execute(sql, gerAgendamento, useNomePropriedadesParams: true);
            if (result > 0)
                return $"Agenda gravada com sucesso para o Menu {-gerAgendamento.Menu} / Contador {gerAgendamento.Contador.Value}";
            return "Nenhum registro gravado";
        }

        /// <summary>
        /// Exclui o agendamento dos parâmetros informados
        /// </summary>
        public string DeletaAgenda(int menu, int contador)
        {
            // A positive menu is negated, so 12 and -12 both target the rows stored under -12.
            // Zero and negative values are used as given.
            if (menu > 0)
                menu = -menu;

            string sql = @"DELETE GER_AGENDAMENTO WHERE MENU = :menu AND CONTADOR = :contador";
            var result = DbContext.Execute(sql, new { menu, contador });
            // A delete that matches no row is not an error; it returns a message instead.
            if (result > 0)
                return $"Agenda excluída com sucesso para o Menu {-menu} / Contador {contador}";
            return "Nenhum registro excluído";
        }

        /// <summary>
        /// Atualiza o agendamento que já existe
        /// </summary>
        private string UpdateAgendamento(GerAgendamentoModel gerAgendamento)
        {
            // Every column is rewritten except MENU and CONTADOR, which are the key, and PROGRAMA,
            // which keeps the value it had when the row was inserted.
            string sql = @"UPDATE GER_AGENDAMENTO SET FREQUENCIA = :Frequencia,
                                    HORA_GERACAO = :HoraGeracao,
                                    DIRETORIO = :Diretorio,
                                    USUARIO = :Usuario,
                                    EMPRESA = :Empresa, 
                                    REVENDA = :Revenda, 
                                    SITUACAO = :Situacao, 
                                    FORMULARIO = :Formulario,
                                    PANEL = :Panel,
                                    BOTAO = :Botao,
                                    CONFIGURACAO = :Configuracao,
                                    DIA_GERACAO = :DiaGeracao,
                                    EMAIL_DESTINO = :EmailDestino,
                                    PERIODO = :Periodo,
                                    CORPO_MENSAGEM = :CorpoMensagem, 
                                    OPCAO_CUSTOMIZAVEL = :OpcaoCustomizavel, 
                                    NOME_CONFIG = :NomeConfiguracao, 
                                    CORPO_NO_ASSUNTO = :CorpoNoAssunto,
                                    ULTIMA_GERACAO = :UltimaGeracao
                                WHERE MENU = :Menu AND CONTADOR = :Contador ";

            var result = DbContext.Execute(sql, gerAgendamento, useNomePropriedadesParams: true);
            // Zero affected rows returns the same text as an empty insert, so callers cannot tell
            // the two cases apart by message.
            if (result > 0)
                return $"Agenda atualizada com sucesso para o Menu {-gerAgendamento.Menu} / Contador {gerAgendamento.Contador.Value}";
            return "Nenhum registro gravado";
        }

        /// <summary>
        /// Valida se o agendamento que vai ser gravado no banco tem os campos obrigatórios preenchidos
        /// </summary>
        private void Validacoes(GerAgendamentoModel gerAgendamento)
        {
            // An empty Programa defaults to "MelveLin" before anything else is checked, so even a
            // save that is then rejected leaves the model with this value.
            if (string.IsNullOrEmpty(gerAgendamento.Programa))
                gerAgendamento.Programa = "MelveLin";

            // A Botao of 30 or more characters is rejected. Because the check reads Length, Botao
            // must be set on the model before this method runs.
            if (gerAgendamento.Botao.Length > 29)
                throw new BeltaroException("Altere o nome do método para limitar ele em 30 caracteres", gerAgendamento.Botao + " possui mais de 30 caracteres", httpCode: 500);

            // A Formulario of 100 or more characters is rejected.
            if (gerAgendamento.Formulario.Length > 99)
                throw new BeltaroException("Altere o nome da classe para limitar ele em 100 caracteres", gerAgendamento.Formulario + " possui mais de 100 caracteres", httpCode: 500);

            // Only the intraday frequency 'I' requires DiaGeracao. Other frequencies may leave it
            // empty.
            if (gerAgendamento.Frequencia == 'I' && string.IsNullOrEmpty(gerAgendamento.DiaGeracao))
                throw new BeltaroException("Obrigatório informar 'Dias de Geração' para Frequência = 'Intradiário'", httpCode: 500);

            // Verifica se o diretório de destino existe / não está vazio / se o MelveLin tem acesso
            if (string.IsNullOrEmpty(gerAgendamento.Diretorio))
                gerAgendamento.Diretorio = "[OBSOLETO]"; // Recebe 'obsoleto' porque no banco não pode inserir NULL pois é um campo CHAR (Nullable no C#)
            else if (gerAgendamento.Diretorio != "[OBSOLETO]" && !FileUtils.TestaDiretorio(gerAgendamento.Diretorio, true))
                throw new BeltaroException("MelveLin não possui permissão nesse diretório!", httpCode: 500);

            // O campo Panel do banco só aceita 30 caracteres, então corta qualquer coisa maior que isso, pois ele não é utilizado nos agendamentos dos PRs
            if (gerAgendamento.Panel.Length > 29)
                gerAgendamento.Panel = gerAgendamento.Panel.Substring(0, 30);
        }

        /// <summary>
        /// Verifica se o registro da agenda já existe no banco de dados
        /// </summary>
        private bool AgendamentoExistente(GerAgendamentoRefenciaModel gerAgendamento)
        {
            // COUNT(*) yields one row even when nothing matches, so the result is 0 or more and
            // the method returns true only when a row with the model's Menu and Contador exists.
            string sql = @"SELECT COALESCE(COUNT(*), 0) FROM GER_AGENDAMENTO WHERE MENU = :Menu AND CONTADOR = :Contador";
            return DbContext.ExecuteScalar<int>(sql, gerAgendamento) > 0;
        }

        /// <summary>
        /// Busca o maior contador existente para o menu
        /// </summary>
        private int AchaMaximoContador(GerAgendamentoRefenciaModel gerAgendamento)
        {
            // COALESCE turns the NULL that MAX returns for an empty menu into 0, which
            // GravaAgendamento then increments to 1.
            string sql = @"SELECT COALESCE(MAX(CONTADOR), 0) FROM GER_AGENDAMENTO WHERE MENU = :Menu ";
            return DbContext.ExecuteScalar<int>(sql, gerAgendamento);
        }

        /// <summary>
        /// O objetivo desse método é marcar a agenda como 'Em Execução' antes de iniciar a geração do arquivo
        /// </summary>
        public bool MarcaAgendaEmExecucao(GerAgendamentoRefenciaModel gerAgendamento)
        {
            // The update only applies while SITUACAO is 'L', so it returns true only on the change
            // from 'L' to 'U'. A second call while the row is 'U' affects no row and returns
            // false. The start time is stored as text in OPCAO_CUSTOMIZAVEL, formatted "dd/MM/yyyy
            // - HH:mm:ss".
            string sql = @"UPDATE GER_AGENDAMENTO SET SITUACAO = 'U', OPCAO_CUSTOMIZAVEL = :OpcaoCustomizavel WHERE MENU = :Menu AND CONTADOR = :Contador AND SITUACAO = 'L'";

            var result = DbContext.Execute(sql, new { OpcaoCustomizavel = DateTime.Now.ToString("dd/MM/yyyy - HH:mm:ss"), gerAgendamento.Menu, gerAgendamento.Contador });
            return result > 0;
        }

        /// <summary>
        /// O objetivo desse método é voltar a agenda a situação de 'Em Execução' para 'Liberada' na finalização da geração do arquivo
        /// </summary>
        public bool MarcaAgendaFinalDaExecucao(GerAgendamentoRefenciaModel gerAgendamento)
        {
            // The timestamp is written into the caller's model as well as the row. Unlike the
            // start marker, the UPDATE has no SITUACAO condition, so the row becomes 'L' from any
            // state.
            gerAgendamento.UltimaGeracao = DateTime.Now;
            string sql = @"UPDATE GER_AGENDAMENTO SET SITUACAO = 'L', ULTIMA_GERACAO = :UltimaGeracao WHERE MENU = :Menu AND CONTADOR = :Contador ";

            var result = DbContext.Execute(sql, gerAgendamento);
            return result > 0;
        }

        public string AlteraSituacaoAgenda(GerAgendamentoRefenciaModel gerAgendamento, bool ativa)
        {
            // The caller's model is changed in place, a positive menu becoming negative, and this
            // happens before the counter check, so it happens even when the method then throws.
            if (gerAgendamento.Menu > 0)
                gerAgendamento.Menu = -gerAgendamento.Menu;
            if (gerAgendamento.Contador == null)
                throw new BeltaroException("Obrigatório indicar o número do Contador para alterar a situação de um agendamento", "", httpCode: 412);

            string sql = @"UPDATE GER_AGENDAMENTO SET SITUACAO = :Situacao WHERE MENU = :Menu AND CONTADOR = :Contador ";
            // true stores 'L' and false stores 'I'. Only the menu and counter identify the row, so
            // an 'U' row can also be switched by this call.
            var result = DbContext.Execute(sql, new { Situacao = ativa ? 'L' : 'I', gerAgendamento.Menu, Contador = gerAgendamento.Contador.Value });
            if (result > 0)
                return $"Agenda atualizada com sucesso para o Menu {-gerAgendamento.Menu} / Contador {gerAgendamento.Contador.Value}";
            return $"Não existe o registro de agenda para ser atualizado (Menu {-gerAgendamento.Menu} / Contador {gerAgendamento.Contador.Value})";
        }


        #region Metodos para retornar os Périodos e Frequências de Geração
        /// <summary>
        /// Retorna os Períodos de Geração para montar a combo PrPeriodo na Screen 
        /// </summary>
        public List<GerAgendamentoPeriodosDeGeracao> ObterPeriodosDeGeracao()
        {
            // Returns six fixed period options as description and code pairs, built fresh on each
            // call.
            List<GerAgendamentoPeriodosDeGeracao> opcoes = new List<GerAgendamentoPeriodosDeGeracao>() {
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Atualizado uniformemente", Periodo = "AU" },
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Mensal", Periodo = "ME" },
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Acumulado anual até mês de referência", Periodo = "AM" },
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Acumulado anual até dia de referência", Periodo = "AD" },
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Acumulado mensal até dia de referência", Periodo = "MD" },
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Acumulado geral até dia de referência", Periodo = "AC" }
            };
            return opcoes;
        }

        /// <summary>
        /// Retorna as Frequências de Geração para montar a combo PrFrequencia na Screen 
        /// </summary>
        public List<GerAgendamentoPeriodosDeGeracao> ObterFrequenciasDeGeracao()
        {
            // The four codes are the same letters handled by ObterOpcoesGeracao and checked by
            // Validacoes for 'I'.
            List<GerAgendamentoPeriodosDeGeracao> opcoes = new List<GerAgendamentoPeriodosDeGeracao>() {
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Diário", Periodo = "D" },
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Semanal", Periodo = "S" },
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Mensal", Periodo = "M" },
                new GerAgendamentoPeriodosDeGeracao() { Descricao = "Intradiário", Periodo = "I" }
            };
            return opcoes;
        }
        #endregion
        
        #region Métodos para interagir com agendamentos de Veículos Compartilhados
        
        /// <summary>
        /// Desativa agendamentos de parâmetros que existem anteriormente no banco:
        /// No app Veículo Compartilhado, como os supervisores tem a liberdade de incluir um novo parâmetro a qualquer momento,
        /// Só levamos em consideração os parâmetros existentes no momento da leitura. Usamos esse método para desativar
        /// os agendamentos dos botões informados, e assim removendo a geração de arquivos com
        /// devoluções pendentes de períodos anteriores para esses parâmetros específicos (pois faltou a devolução).
        /// </summary>
        public void DesativarAgendamentosParametros(int menu, int empresa, int revenda, List<string> botoes)
        {
            // Sets 'I' on every row of the menu, company and store whose BOTAO is in the list. The
            // menu is used as given, without the sign change DeletaAgenda applies, and the
            // affected-row count is discarded.
            string sql = @"
                        UPDATE GER_AGENDAMENTO
                        SET SITUACAO = 'I'
                        WHERE
                            MENU = :Menu
                            AND BOTAO IN :Botoes
                            AND EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                        ";
            DbContext.Execute(sql, new { Menu = menu, Botoes = botoes, Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Para programa
        /// </summary>
        public List<ScaAgendaParametroModel> BuscarAgendamento(int menu, string botao, int empresa, int revenda, IDbTransaction transaction = null)
        {
            // No SITUACAO filter is applied, so inactive and running rows are returned too,
            // ordered by counter. CORPO_MENSAGEM is not selected.
            string sql = @"SELECT 
                            BOTAO Botao,
                            CONTADOR Contador,
                            CORPO_NO_ASSUNTO CorpoNoAssunto,
                            MENU Menu,
                            FORMULARIO Formulario,
                            PANEL Panel,
                            CONFIGURACAO Configuracao,
                            FREQUENCIA Frequencia,
                            DIA_GERACAO DiaGeracao,
                            HORA_GERACAO HoraGeracao,
                            DIRETORIO Diretorio,
                            ULTIMA_GERACAO UltimaGeracao,
                            EMAIL_DESTINO EmailDestino,
                            PERIODO Periodo,
                            USUARIO Usuario,
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            SITUACAO Situacao,
                            OPCAO_CUSTOMIZAVEL OpcaoCustomizavel,
                            PROGRAMA Programa,
                            NOME_CONFIG NomeConfiguracao
                        FROM GER_AGENDAMENTO
                        WHERE MENU = :Menu
                            AND BOTAO = :Botao
                            AND EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                        ORDER BY CONTADOR";
            // The optional transaction is passed through, so the read can run inside a transaction
            // the caller already opened.
            return DbContext.ObterLista<ScaAgendaParametroModel>(sql, new { Menu = menu, Botao = botao, Empresa = empresa, Revenda = revenda }, transaction: transaction);
        }

        /// <summary>
        /// Para propostas
        /// </summary>
        public List<PropostasAgendaParametroModel> BuscarAgendamentoProposta(int menu, string botao, IDbTransaction transaction = null)
        {
            // Same columns and ordering as BuscarAgendamento, but matched on menu and BOTAO only,
            // so rows of every company and store are returned.
            string sql = @"SELECT 
                            BOTAO Botao,
                            CONTADOR Contador,
                            CORPO_NO_ASSUNTO CorpoNoAssunto,
                            MENU Menu,
                            FORMULARIO Formulario,
                            PANEL Panel,
                            CONFIGURACAO Configuracao,
                            FREQUENCIA Frequencia,
                            DIA_GERACAO DiaGeracao,
                            HORA_GERACAO HoraGeracao,
                            DIRETORIO Diretorio,
                            ULTIMA_GERACAO UltimaGeracao,
                            EMAIL_DESTINO EmailDestino,
                            PERIODO Periodo,
                            USUARIO Usuario,
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            SITUACAO Situacao,
                            OPCAO_CUSTOMIZAVEL OpcaoCustomizavel,
                            PROGRAMA Programa,
                            NOME_CONFIG NomeConfiguracao
                        FROM GER_AGENDAMENTO
                        WHERE MENU = :Menu
                            AND BOTAO = :Botao 
                        ORDER BY CONTADOR";
            // No row gives whatever ObterLista returns for an empty result; the transaction
            // argument is passed through as in BuscarAgendamento.
            return DbContext.ObterLista<PropostasAgendaParametroModel>(sql, new { Menu = menu, Botao = botao }, transaction: transaction);
        }
        #endregion
    }
}
