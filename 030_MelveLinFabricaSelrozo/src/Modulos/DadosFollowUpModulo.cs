/*
 * Builds a weekly follow-up report for sellers. ObterListaFollowUp calls ObterFollowUp, which
 * validates the request with ValidarFiltros and loads activity rows from the database.
 * CarregaCabecalhoSemanas then splits the requested period into week columns that close on
 * Saturdays, followed by one Total column. For each seller found in the rows, seven count rows are
 * filled with one cell per week, each holding a count and the fichas behind it. Per-week and
 * overall tallies gathered along the way then feed six percentage rows shared by all sellers. Week
 * columns are numbered from 3 because column 2 holds each row's label, and the weekly tally lists
 * depend on that offset.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// ObterListaFollowUp is the entry point: it calls ObterFollowUp, then CarregaCabecalhoSemanas,
    /// then builds every row from their results.
    /// </summary>
    public class DadosFollowUpModulo : BaseModulo
    {
        /// <summary>
        /// Database identifier that ObterFollowUp passes with each date to CNPUtils.DataHoraPSql
        /// when writing the date range into the SQL text.
        /// </summary>
        private string BancoDados { get; set; }
        public DadosFollowUpModulo()
        {

            // Read once at construction, so a later change to ConexaoDat.BancoDados is not seen by
            // an instance that already exists.
            BancoDados = ConexaoDat.BancoDados;
        }
        /// <summary>
        /// Cria as semanas do período apresentado.
        /// </summary>
        private List<FollowUpSemanasResult> CarregaCabecalhoSemanas(DateTime DataInicial, DateTime DataFinal)
        {
            // Walks the period one day at a time and closes the open week on each Saturday. The
            // list always ends with one Total entry spanning the whole period, so it has at least
            // two entries, and the Total column is the last week column plus one. Example: a
            // Wednesday to the Tuesday thirteen days later, both at midnight, gives column 3
            // Wednesday–Saturday, column 4 Sunday–Saturday, column 5 Sunday–Tuesday and column 6
            // Total.
            List<FollowUpSemanasResult> result = new();

            //a primeira coluna que guarda o nome das linhas tem o indice 2, esta primeira semana é a terceira coluna. Por isso coluna inicia com 3
            int coluna = 3;

            DateTime dtaCalendario = DataInicial;
            // The first week starts on DataInicial whatever its weekday, so it can be shorter than
            // seven days.
            FollowUpSemanasResult semanasResult = new()
            {
                DtaInicial = dtaCalendario.PrimeiraHora(),
                Coluna = coluna
            };

            // DataFinal itself is not visited by the walk; the week still open when the walk stops
            // is closed after the loop.
            for (; dtaCalendario < DataFinal; dtaCalendario = dtaCalendario.AddDays(1))
            {
                if (dtaCalendario.DayOfWeek == DayOfWeek.Saturday)
                {
                    // The Saturday is the week's end: PreencheSemana sets DtaFinal to that
                    // Saturday's last hour and builds both labels.
                    PreencheSemana(ref semanasResult, dtaCalendario);
                    result.Add(semanasResult);

                    dtaCalendario.PrimeiraHora();

                    // A new week opens only while days remain; it starts on the following day, a
                    // Sunday, at its first hour and takes the next column number.
                    if (dtaCalendario < DataFinal)
                    {
                        coluna++;
                        semanasResult = new FollowUpSemanasResult()
                        {
                            DtaInicial = dtaCalendario.AddDays(1).PrimeiraHora(),
                            Coluna = coluna
                        };
                    }
                }
            }
            // PreencheSemana always sets Nome, so an empty Nome marks a week still open after the
            // walk. That week is closed on the day the walk stopped at, which is the first day not
            // before DataFinal. If DataInicial equals DataFinal, the loop never runs and this
            // single week covers just that day.
            if (string.IsNullOrEmpty(semanasResult.Nome))
            {
                PreencheSemana(ref semanasResult, dtaCalendario);
                result.Add(semanasResult);
            }

            // The Total entry takes the next free column and spans the whole period, from
            // DataInicial's first hour to DataFinal's last hour.
            coluna++;
            semanasResult = new FollowUpSemanasResult()
            {
                DtaInicial = DataInicial.PrimeiraHora(),
                Coluna = coluna
            };
            PreencheSemana(ref semanasResult, DataFinal);
            // ObterListaFollowUp recognises the Total entry by this exact name, so both places
            // must use the same text.
            semanasResult.Nome = "Total";
            result.Add(semanasResult);

            return result;
        }

        /// <summary>
        /// Recebe o objeto e ja preenche os valores para nome que aparece na semana e o valor que aparece no titulo da coluna "De xx de xxx até xx de xxx de xxxx"
        /// </summary>
        private void PreencheSemana(ref FollowUpSemanasResult Semana, DateTime Data)
        {
            // Only DtaFinal, ToolTip and Nome are written here; DtaInicial must already be set
            // because both texts are built from it. Nome shows day/month of both ends, and ToolTip
            // spells out day, month name and year. Nome is therefore never empty after this call,
            // which is how CarregaCabecalhoSemanas tells closed weeks from open ones.
            Semana.DtaFinal = Data.UltimaHora();
            Semana.ToolTip = $"De {Semana.DtaInicial.Day} de {Semana.DtaInicial.NomeMes()} de {Semana.DtaInicial.Year} até {Semana.DtaFinal.Day} de {Semana.DtaFinal.NomeMes()} de {Semana.DtaFinal.Year}";
            Semana.Nome = $"{Semana.DtaInicial.Day}/{Semana.DtaInicial.Month} a {Semana.DtaFinal.Day}/{Semana.DtaFinal.Month}";
        }

        /// <summary>
        /// Every check runs before anything is raised, so one call reports all problems together.
        /// The collected messages go to RaiseBeltaroException with HTTP 412 Precondition Failed.
        /// </summary>
        public static void ValidarFiltros(FollowUpRequest Filtros)
        {
            ExceptionList exceptionList = new ExceptionList();
            // Empresa and Revenda must be positive, while Usuario 0 passes and only negative
            // values add a message.
            if (Filtros.Empresa <= 0)
            {
                exceptionList.AddMessage("Empresa não informada.");
            }

            if (Filtros.Revenda <= 0)
            {
                exceptionList.AddMessage("Revenda não informada.");
            }

            if (Filtros.Usuario < 0)
            {
                exceptionList.AddMessage("Usuário não informado.");
            }

            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                exceptionList.AddMessage("Ao menos uma filial deve ser selecionada.");
            }
            else if (!Filtros.EmpresaRevenda.Contains('.'))
            {
                // Here the list only needs to contain a dot somewhere; the item-by-item parsing
                // happens in CNPUtils.GetSqlInClauseEmpresaRevenda inside ObterFollowUp.
                exceptionList.AddMessage($"Filtro de Empresa/Revenda informado [{Filtros.EmpresaRevenda}], formato esperado [1.1,1.2,1.3]");
            }

            // Both dates are required. The order check below runs only when both are present, so a
            // missing date does not also produce an order message.
            if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
            {
                exceptionList.AddMessage("Período deve ser informado por completo.");
            }

            if (Filtros.DataIni.HasValue && Filtros.DataFim.HasValue)
            {
                // Compared by date only, so a start and end on the same day pass whatever their
                // times.
                if (Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date)
                {
                    exceptionList.AddMessage("Data final de Abertura da Ficha não pode ser menor que a data inicial.");
                }
            }

            exceptionList.RaiseBeltaroException(System.Net.HttpStatusCode.PreconditionFailed);
        }
        /// <summary>
        /// Returns the raw activity rows behind the report. The SQL has no ORDER BY, so
        /// ObterListaFollowUp does its own grouping and sorting. An empty result is thrown as an
        /// error rather than returned.
        /// </summary>
        public List<DadosFollowUpModel> ObterFollowUp(FollowUpRequest Filtros)
        {
            ValidarFiltros(Filtros);

            // Turns the Empresa.Revenda list into a condition on CA.EMPRESA and CA.REVENDA
            // (result.Command) plus its bind values (result.Parameter). That Parameter object is
            // the only parameter source later handed to ObterLista.
            SqlEmpresaRevendaResult result = CNPUtils.GetSqlInClauseEmpresaRevenda(Filtros.EmpresaRevenda, "CA.EMPRESA", "CA.REVENDA", Filtros);
            // Fixed filters are activity code 'FWP', fichas with TEMPERATURA 'E' and any activity
            // status except 'P'. The date range added below runs from DataIni's first hour to
            // DataFim's last hour so both end days are whole. Its .Value calls need both dates
            // set, which ValidarFiltros checks first.
            string where = @"where CA.COD_ATIVIDADE = 'FWP'
				              and CF.TEMPERATURA = 'E'
				              and CA.STATUS <> 'P' ";

            where += $" and ({result.Command}) ";

            // A Vendedor of -1 or lower means all sellers. Otherwise rows are limited to contacts
            // forwarded to that seller through the :Vendedor bind variable, which has to be
            // resolvable from result.Parameter.
            if (Filtros.Vendedor > -1)
            {
                where += " and CC.USUARIO_ENCAMINHADO = :Vendedor ";
            }

            where += $" and CA.DTA_ATIVIDADE between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), this.BancoDados)} \n " +
                                                   $" and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), this.BancoDados)} ";

            // Interesse 0, 1 and 2 select NOVO_USADO 'N', 'U' and 'C'. Any other value adds no
            // condition, so all three kinds are kept.
            switch (Filtros.Interesse)
            {
                case 0:
                    where += " and CC.NOVO_USADO = 'N' ";
                    break;
                case 1:
                    where += " and CC.NOVO_USADO = 'U' ";
                    break;
                case 2:
                    where += " and CC.NOVO_USADO = 'C' ";
                    break;
                default:
                    break;
            }

            // The inner joins drop activities that lack a contact, a seller matching the contact's
            // forwarded user, a client or a ficha. The two left joins keep activities with no
            // providence or no motive; for those MotivoSvt comes back null, and the motive-based
            // count rows skip them. The column aliases match the DadosFollowUpModel properties
            // that ObterListaFollowUp reads.
            string strSql = @$"select CA.FICHA,
                                   FV.USUARIO as VendedorUsuario,
                                   FV.NOME as VendedorNome,
                                   FC.NOME as ClienteNome,
                                   CA.DTA_ATIVIDADE as DtaAtividade,
                                   CA.STATUS,
                                   GM.MOTIVO_SVT as MotivoSvt
                             from  CAC_ATIVIDADE CA
                            inner join CAC_CONTATO CC on (CC.EMPRESA = CA.EMPRESA and CC.REVENDA = CA.REVENDA and CC.CONTATO = CA.CONTATO)
                            inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                            inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                            inner join CAC_FICHA CF on (CF.EMPRESA = CA.EMPRESA and CF.REVENDA = CA.REVENDA and CF.FICHA = CA.FICHA)
						     left join (select CP.EMPRESA,
						                       CP.REVENDA,
						                       CP.CONTATO,
						                       CP.PROVIDENCIA,
							                   CP.MOTIVO
								 	      from CAC_PROVIDENCIA CP
							           ) CP on(CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
							 left join (select GM.EMPRESA,
							                   GM.REVENDA,
							                   GM.MOTIVO,
								 		 	   GM.MOTIVO_SVT
										  from GER_MOTIVO GM
									   ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
                             {where}";
            // DbContext.ObterLista runs the text and maps each row to DadosFollowUpModel, taking
            // bind values from result.Parameter.
            var lista = DbContext.ObterLista<DadosFollowUpModel>(strSql, result.Parameter);

            // No rows is treated as an error: a BeltaroException with code 412, the enum's
            // underlying value obtained through GetHashCode. Because of this, callers only ever
            // receive a list with at least one row.
            if (lista == null || lista.Count <= 0)
            {
                throw new BeltaroException("Não foram encontrados registros para esta data!", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            return lista;
        }

        /// <summary>
        /// Produces the whole report. CabecalhoSemanas holds the week columns, Vendedores holds one
        /// block of seven count rows per seller, and Resultado holds six percentage rows computed
        /// from all sellers together. Every row uses the column numbers in CabecalhoSemanas: 2 for
        /// the label, 3 onward for weeks, and the last one for Total.
        /// </summary>
        public FollowUpResult ObterListaFollowUp(FollowUpRequest Filtros)
        {

            FollowUpResult result = new()
            {
                CabecalhoSemanas = new List<FollowUpSemanasResult>(),
                Vendedores = new List<FollowUpVendedorResult>(),
                Resultado = new List<FollowUpVendedorLinhaResult>()
            };

            //Obter o resultado no banco 
            List<DadosFollowUpModel> resultadoQuery = ObterFollowUp(Filtros);

            //Carrega todas as semanas do perido, esta sendo utilizado para carregar a primeira linha e alimentar o resultado
            List<FollowUpSemanasResult> semanas = CarregaCabecalhoSemanas(Filtros.DataIni.GetValueOrDefault(), Filtros.DataFim.GetValueOrDefault());

            // The header receives every week plus Total. semanas is reused below, where Count - 1
            // is the number of real weeks because Total is always the last entry.
            result.CabecalhoSemanas.AddRange(semanas);

            //Variaveis auxiliares para o somatorio de cada linha, sendo feito no mesmo laco das 7 linhas
            int Linha1 = 0;
            // Linha1 to Linha7 are grand totals of the seven count rows across all sellers and
            // weeks; they feed the Total column of the percentage rows.
            int Linha2 = 0;
            int Linha3 = 0;
            int Linha4 = 0;
            int Linha5 = 0;
            int Linha6 = 0;
            int Linha7 = 0;

            // These lists hold per-week totals of each count row across all sellers, indexed by
            // week column minus 3, so index 0 is column 3.
            List<int> Linha1Coluna = new();
            List<int> Linha2Coluna = new();
            List<int> Linha3Coluna = new();
            List<int> Linha4Coluna = new();
            List<int> Linha5Coluna = new();
            List<int> Linha6Coluna = new();
            List<int> Linha7Coluna = new();

            //Percorri o primeiro laco para preencher quantas vezes for necessario com todas as semanas do perio
            for (int Semanas = 0; Semanas < semanas.Count - 1; Semanas++)
            {
                // One zero slot per real week, because the loop stops before the Total entry.
                // Example: three weeks plus Total gives a semanas count of four and three slots
                // per list.
                Linha1Coluna.Add(0);
                Linha2Coluna.Add(0);
                Linha3Coluna.Add(0);
                Linha4Coluna.Add(0);
                Linha5Coluna.Add(0);
                Linha6Coluna.Add(0);
                Linha7Coluna.Add(0);
            }

            if (resultadoQuery != null && resultadoQuery.Count > 0)
            {
                //Obtem a lista de vendedores, e para cada vendedor faz o preenchimento das informacoes
                foreach (var Vendedor in resultadoQuery.Select(x => x.VendedorUsuario).Distinct().OrderBy(x => x).ToList())
                {
                    //primeiro obtem todos os vendedores e cria um objeto para cada, ja preenche todas as linhas
                    FollowUpVendedorResult linhaVendedor = new()
                    {
                        VendedorUsuario = Vendedor,
                        Linhas = new List<FollowUpVendedorLinhaResult>()
                    };
                    // Sellers are the distinct VendedorUsuario values in ascending order, so the
                    // seller blocks appear in that order.
                    result.Vendedores.Add(linhaVendedor);

                    //Cria as variaveis de somatorio de colunas para cada vendedor
                    int somaSemana1 = 0;
                    // somaSemana1 to somaSemana7 are this seller's totals per count row across all
                    // weeks and become the row's Total cell. Each one is only incremented during
                    // its own row pass.
                    int somaSemana2 = 0;
                    int somaSemana3 = 0;
                    int somaSemana4 = 0;
                    int somaSemana5 = 0;
                    int somaSemana6 = 0;
                    int somaSemana7 = 0;

                    //O segundo for percorre todas as linhas e vai alimentando conforma necessário, o primeiro for já alimenta cada linha de cada um dos vendedores(neste caso apenas o nome da linha)
                    for (int Linha = 1; Linha <= 7; Linha++)
                    {
                        // Coluna starts at the label column 2. When the week loop reaches the
                        // Total entry, Coluna is set to that entry's column, which is where the
                        // row's closing total cell goes.
                        int Coluna = 2;

                        string nomeColuna = "";
                        FollowUpVendedorLinhaResult linha = new()
                        {
                            Colunas = new List<FollowUpColunaResult>()
                        };
                        linhaVendedor.Linhas.Add(linha);

                        // Linha fixes the row order A to G. The same number picks the counting
                        // rule inside the week loop and the total chosen after it.
                        switch (Linha)
                        {
                            case 1: nomeColuna = "A - TOTAL DE CLIENTES CONTATADOS(INCLUINDO 1º, 2º e 3º CONTATO)"; break;
                            case 2: nomeColuna = "B - TOTAL DE CLIENTES QUE A QUILOMETRAGEM FOI ATUALIZADA"; break;
                            case 3: nomeColuna = "C - TOTAL DE CLIENTES QUE SOLICITARAM 2º e 3º CONTATO"; break;
                            case 4: nomeColuna = "D - NÃO FOI POSSÍVEL CONTATO APÓS 3º TENTATIVA"; break;
                            case 5: nomeColuna = "E - TOTAL DE CLIENTES QUE A INFORMAÇÃO DE CONTATO ESTAVAM ERRADAS"; break;
                            case 6: nomeColuna = "F - TOTAL DE CLIENTES QUE NÃO FOI POSSÍVEL ATUALIZAR A QUILOMETRAGEM"; break;
                            case 7: nomeColuna = "G - TOTAL DE CLIENTES QUE VENDEU O VEÍCULO/JÁ AGENDOU O SERVIÇO /JÁ FEZ O SERVIÇO"; break;
                        }

                        FollowUpColunaResult colunaLinha = new()
                        {
                            Coluna = Coluna,
                            Valor = nomeColuna
                        };
                        // The label cell has no Detalhes list, unlike the week and total cells.
                        linha.Colunas.Add(colunaLinha);

                        //laco que percorre as semanas dentro de cada linha
                        List<FollowUpColunaDetalhesResult> detalhes = new();
                        // detalhes collects this row's detail entries from every week in week
                        // order and becomes the detail list of the Total cell.
                        string total;
                        foreach (var Semana in semanas)
                        {
                            // The Total entry is not a week to count. Only its column is kept, and
                            // because Total is always last, Coluna holds that column once the loop
                            // ends.
                            if (Semana.Nome == "Total")
                            {
                                Coluna = Semana.Coluna;
                                continue;
                            }

                            //Variaveis para calcular o valor de cada linha
                            int quantidade = 0;
                            // Only the quantity that matches the current Linha can become nonzero.
                            // The others stay 0 and add nothing when all seven are added to the
                            // weekly lists after the rows are processed.
                            int quantidade1 = 0;
                            int quantidade2 = 0;
                            int quantidade3 = 0;
                            int quantidade4 = 0;
                            int quantidade5 = 0;
                            int quantidade6 = 0;

                            //Cria o objeto de coluna e ja adiciona para a linha, assim ela fica sempre na ordem correta, mesmo que sem dados
                            colunaLinha = new FollowUpColunaResult()
                            {
                                Coluna = Semana.Coluna,
                                Valor = "0",
                                Detalhes = new List<FollowUpColunaDetalhesResult>()
                            };
                            // Each week gets a cell with Valor "0" up front, so every row has one
                            // cell per week column even when nothing matched.
                            linha.Colunas.Add(colunaLinha);

                            //Obtem os dados que foram retornador pelos banco conforme o vendedor e a semana em que estamos no for
                            List<DadosFollowUpModel> listaFatos = resultadoQuery.Where(x => x.VendedorUsuario == Vendedor &&
                                                                                            x.DtaAtividade >= Semana.DtaInicial &&
                                                                                            x.DtaAtividade <= Semana.DtaFinal).Select(x => x).OrderBy(x => x.Ficha).ToList();

                            /// Preenche as informações do vendedor no accordion "detalhes" para que possa ser acessado pelo modulo de detalhes
                            if (listaFatos != null && listaFatos.Count > 0)
                            {
                                // listaFatos holds this seller's rows whose DtaAtividade falls
                                // within the week's first-hour to last-hour bounds, sorted by
                                // Ficha so repeated fichas sit next to each other for the merging
                                // below. VendedorNome is taken from the first of those rows.
                                linhaVendedor.VendedorNome = listaFatos[0].VendedorNome;

                                //Verifica qual é o registro da linha, e faz o somatorio necessário, setando o ToolTip e o Valor(que é quantidade no caso)
                                long fichaAux = 0;
                                // fichaAux is the ficha of the current merged detail entry and
                                // count is the number of rows merged into it. Both start fresh for
                                // each week and each row pass.
                                long count = 0;
                                // fichaContador is used only by row D.
                                long fichaContador = 0;

                                //objeto iniciado para evitar checagens de null posteriormente
                                FollowUpColunaDetalhesResult detalhesAux = new();

                                // Rows A, B, C, E, F and G merge details the same way. The first
                                // counted row of a ficha adds a detail entry; later counted rows
                                // of that ficha keep the latest DtaAtividade on the entry and
                                // rewrite its Ficha text as ficha(count). Example for row A with
                                // fichas 10, 10, 12: Valor is 3 because every row counts, and the
                                // details are "10(2)" and "12".
                                foreach (DadosFollowUpModel fato in listaFatos)
                                {
                                    switch (Linha)
                                    {
                                        //A - Total de clientes contatados
                                        case 1:
                                            // Row A counts every activity row of the week, not
                                            // distinct fichas.
                                            quantidade++;
                                            somaSemana1++;
                                            Linha1++;
                                            count++;

                                            if (fichaAux != fato.Ficha)
                                            {
                                                detalhesAux = new FollowUpColunaDetalhesResult()
                                                {
                                                    ClienteNome = fato.ClienteNome,
                                                    DtaUltimoContato = fato.DtaAtividade,
                                                    Ficha = fato.Ficha.ToString()
                                                };
                                                colunaLinha.Detalhes.Add(detalhesAux);
                                                detalhes.Add(detalhesAux);

                                                fichaAux = fato.Ficha;
                                                count = 1;
                                            }
                                            else
                                            {
                                                // Keeps the ficha's most recent activity date. Rows
                                                // are sorted by Ficha only, so dates within one
                                                // ficha can arrive in any order.
                                                if (detalhesAux.DtaUltimoContato < fato.DtaAtividade)
                                                {
                                                    detalhesAux.DtaUltimoContato = fato.DtaAtividade;
                                                }
                                                detalhesAux.Ficha = $"{fato.Ficha}({count})";
                                            }

                                            // Valor is rewritten after each counted row and ends
                                            // as the week's count for this row.
                                            colunaLinha.Valor = quantidade.ToString();
                                            break;
                                        //B - total de clientes que a quilometragem foi atualizada
                                        case 2:
                                            // Row B counts rows with Status "R". Rows with another
                                            // status are skipped without touching fichaAux, so
                                            // they do not split a ficha's merged entry.
                                            if (fato.Status == "R")
                                            {
                                                quantidade1++;
                                                somaSemana2++;
                                                Linha2++;
                                                count++;

                                                if (fichaAux != fato.Ficha)
                                                {
                                                    detalhesAux = new FollowUpColunaDetalhesResult()
                                                    {
                                                        ClienteNome = fato.ClienteNome,
                                                        DtaUltimoContato = fato.DtaAtividade,
                                                        Ficha = fato.Ficha.ToString()
                                                    };
                                                    colunaLinha.Detalhes.Add(detalhesAux);
                                                    detalhes.Add(detalhesAux);
                                                    fichaAux = fato.Ficha;
                                                    count = 1;
                                                }
                                                else
                                                {
                                                    if (detalhesAux.DtaUltimoContato < fato.DtaAtividade)
                                                    {
                                                        detalhesAux.DtaUltimoContato = fato.DtaAtividade;
                                                    }
                                                    detalhesAux.Ficha = $"{fato.Ficha}({count})";
                                                }
                                                colunaLinha.Valor = quantidade1.ToString();
                                            }
                                            break;
                                        //C - total de clientes que solicitaram o 2 ou 3 contato
                                        case 3:
                                            // Row C counts rows with Status "A", merged per ficha
                                            // in the same way as row B.
                                            if (fato.Status == "A")
                                            {
                                                quantidade2++;
                                                somaSemana3++;
                                                Linha3++;
                                                count++;

                                                if (fichaAux != fato.Ficha)
                                                {
                                                    detalhesAux = new FollowUpColunaDetalhesResult()
                                                    {
                                                        ClienteNome = fato.ClienteNome,
                                                        DtaUltimoContato = fato.DtaAtividade,
                                                        Ficha = fato.Ficha.ToString()
                                                    };
                                                    colunaLinha.Detalhes.Add(detalhesAux);
                                                    detalhes.Add(detalhesAux);
                                                    fichaAux = fato.Ficha;
                                                    count = 1;
                                                }
                                                else
                                                {
                                                    if (detalhesAux.DtaUltimoContato < fato.DtaAtividade)
                                                    {
                                                        detalhesAux.DtaUltimoContato = fato.DtaAtividade;
                                                    }
                                                    detalhesAux.Ficha = $"{fato.Ficha}({count})";
                                                }
                                                colunaLinha.Valor = quantidade2.ToString();
                                            }
                                            break;
                                        //D - não possível contatar apos 3 tentativas
                                        case 4:
                                            // Row D looks only at rows that have a MotivoSvt.
                                            // fichaContador goes up when the ficha changes and
                                            // goes back to 1 when the same ficha repeats, and a
                                            // row is counted once the counter reaches 3. Example:
                                            // fichas 5, 6 and 7 once each give counter values 1, 2
                                            // and 3, so only ficha 7's row counts. Each counted
                                            // row adds its own detail entry, with no ficha(count)
                                            // merging.
                                            if (!string.IsNullOrEmpty(fato.MotivoSvt))
                                            {
                                                if (fichaAux != fato.Ficha)
                                                {
                                                    fichaContador++;
                                                    fichaAux = fato.Ficha;
                                                }
                                                else
                                                {
                                                    fichaContador = 1;
                                                }
                                                if (fichaContador >= 3)
                                                {
                                                    quantidade3++;
                                                    somaSemana4++;
                                                    Linha4++;
                                                    count++;

                                                    detalhesAux = new FollowUpColunaDetalhesResult()
                                                    {
                                                        ClienteNome = fato.ClienteNome,
                                                        DtaUltimoContato = fato.DtaAtividade,
                                                        Ficha = fato.Ficha.ToString()
                                                    };
                                                    colunaLinha.Detalhes.Add(detalhesAux);
                                                    detalhes.Add(detalhesAux);
                                                    colunaLinha.Valor = quantidade3.ToString();
                                                }
                                            }
                                            break;

                                        //E - total agendamentos que o informações de contato estavam erradas
                                        case 5:
                                            // Row E counts rows whose MotivoSvt is "2" or "3",
                                            // merged per ficha.
                                            if (!string.IsNullOrEmpty(fato.MotivoSvt) && (fato.MotivoSvt == "2" || fato.MotivoSvt == "3"))
                                            {
                                                quantidade4++;
                                                somaSemana5++;
                                                Linha5++;
                                                count++;

                                                if (fichaAux != fato.Ficha)
                                                {
                                                    detalhesAux = new FollowUpColunaDetalhesResult()
                                                    {
                                                        ClienteNome = fato.ClienteNome,
                                                        DtaUltimoContato = fato.DtaAtividade,
                                                        Ficha = fato.Ficha.ToString()
                                                    };
                                                    colunaLinha.Detalhes.Add(detalhesAux);
                                                    detalhes.Add(detalhesAux);
                                                    fichaAux = fato.Ficha;
                                                    count = 1;
                                                }
                                                else
                                                {
                                                    if (detalhesAux.DtaUltimoContato < fato.DtaAtividade)
                                                    {
                                                        detalhesAux.DtaUltimoContato = fato.DtaAtividade;
                                                    }
                                                    detalhesAux.Ficha = $"{fato.Ficha}({count})";
                                                }
                                                colunaLinha.Valor = quantidade4.ToString();
                                            }
                                            break;

                                        //F - total clientes que não foi possível atualizar a quilometragem
                                        case 6:
                                            // Row F counts rows whose MotivoSvt is "9", merged per
                                            // ficha.
                                            if (!string.IsNullOrEmpty(fato.MotivoSvt) && fato.MotivoSvt == "9")
                                            {
                                                quantidade5++;
                                                somaSemana6++;
                                                Linha6++;
                                                count++;

                                                if (fichaAux != fato.Ficha)
                                                {
                                                    detalhesAux = new FollowUpColunaDetalhesResult()
                                                    {
                                                        ClienteNome = fato.ClienteNome,
                                                        DtaUltimoContato = fato.DtaAtividade,
                                                        Ficha = fato.Ficha.ToString()
                                                    };
                                                    colunaLinha.Detalhes.Add(detalhesAux);
                                                    detalhes.Add(detalhesAux);
                                                    fichaAux = fato.Ficha;
                                                    count = 1;
                                                }
                                                else
                                                {
                                                    if (detalhesAux.DtaUltimoContato < fato.DtaAtividade)
                                                    {
                                                        detalhesAux.DtaUltimoContato = fato.DtaAtividade;
                                                    }
                                                    detalhesAux.Ficha = $"{fato.Ficha}({count})";
                                                }

                                                colunaLinha.Valor = quantidade5.ToString();
                                            }
                                            break;

                                        //G - total clientes que o resultado do follow-up foi vendeu, já agendou ou fez o serviço agendado
                                        case 7:
                                            // Row G counts rows whose MotivoSvt is "7", merged per
                                            // ficha.
                                            if (!string.IsNullOrEmpty(fato.MotivoSvt) && fato.MotivoSvt == "7")
                                            {
                                                quantidade6++;
                                                somaSemana7++;
                                                Linha7++;
                                                count++;

                                                if (fichaAux != fato.Ficha)
                                                {
                                                    detalhesAux = new FollowUpColunaDetalhesResult()
                                                    {
                                                        ClienteNome = fato.ClienteNome,
                                                        DtaUltimoContato = fato.DtaAtividade,
                                                        Ficha = fato.Ficha.ToString()
                                                    };
                                                    colunaLinha.Detalhes.Add(detalhesAux);
                                                    detalhes.Add(detalhesAux);
                                                    fichaAux = fato.Ficha;
                                                    count = 1;
                                                }
                                                else
                                                {
                                                    if (detalhesAux.DtaUltimoContato < fato.DtaAtividade)
                                                    {
                                                        detalhesAux.DtaUltimoContato = fato.DtaAtividade;
                                                    }
                                                    detalhesAux.Ficha = $"{fato.Ficha}({count})";
                                                }
                                                colunaLinha.Valor = quantidade6.ToString();
                                            }
                                            break;
                                    }
                                }
                            }

                            // Adds this week's count to the all-sellers tally for the week.
                            // Subtracting 3 turns column 3 into index 0, which only works because
                            // CarregaCabecalhoSemanas numbers weeks from 3 without gaps.
                            Linha1Coluna[Semana.Coluna - 3] += quantidade;
                            Linha2Coluna[Semana.Coluna - 3] += quantidade1;
                            Linha3Coluna[Semana.Coluna - 3] += quantidade2;
                            Linha4Coluna[Semana.Coluna - 3] += quantidade3;
                            Linha5Coluna[Semana.Coluna - 3] += quantidade4;
                            Linha6Coluna[Semana.Coluna - 3] += quantidade5;
                            Linha7Coluna[Semana.Coluna - 3] += quantidade6;
                        }//Fim do laco que percorre todas as semanas

                        //As linhas tem seus somatorios no final, neste switch faz-se esso somatorio e coloca conforme as colunas (nao tem profundidade) e são adicionados no final
                        total = "0";
                        // Picks this seller's total for the current row, which equals the sum of
                        // its weekly cells.
                        switch (Linha)
                        {
                            case 1: total = somaSemana1.ToString(); break;
                            case 2: total = somaSemana2.ToString(); break;
                            case 3: total = somaSemana3.ToString(); break;
                            case 4: total = somaSemana4.ToString(); break;
                            case 5: total = somaSemana5.ToString(); break;
                            case 6: total = somaSemana6.ToString(); break;
                            case 7: total = somaSemana7.ToString(); break;
                        }
                        // The Total cell goes in the column taken from the Total entry, and its
                        // details are the row's entries from all weeks together.
                        colunaLinha = new FollowUpColunaResult()
                        {
                            Coluna = Coluna,
                            Valor = total,
                            Detalhes = new List<FollowUpColunaDetalhesResult>()
                        };
                        colunaLinha.Detalhes.AddRange(detalhes);
                        linha.Colunas.Add(colunaLinha);
                    }//Fim do laco que percorre cada linha
                }//Fim do laco que percorre cada vendedor

                //Concluido todos os vendedores e a tabela de resultado é preenchida com as colunas e linhas, acaba aqui o primeiro laco que faz o select no banco.

                //Começa a segunda parte do preenchimento da tabela de resultado que são as 6 ultimas linhas. Os percentuais
                for (int Linha = 1; Linha <= 6; Linha++)
                {
                    // Six percentage rows are built once from the all-sellers tallies, not per
                    // seller. Row 1 divides count row B by count row A minus count row C; row 2 is
                    // a constant 100; rows 3 to 6 divide count rows D, E, F and G by count row A.
                    int Coluna = 2;
                    FollowUpVendedorLinhaResult linhaResult = new()
                    {
                        Colunas = new List<FollowUpColunaResult>()
                    };

                    string nomeColuna = "";

                    switch (Linha)
                    {
                        case 1: nomeColuna = "A - TAXA DE ATUALIZAÇÃO (%)"; break;
                        case 2: nomeColuna = "B - OBJETIVO DA TAXA DE ATUALIZAÇÃO"; break;
                        case 3: nomeColuna = "C - TAXA DE CLIENTES QUE NÃO FOI POSSÍVEL CONTATO (APÓS 3º CONTATO)"; break;
                        case 4: nomeColuna = "D - TAXA DE CLIENTES QUE A INFORMAÇÃO DE CONTATO ESTAVAM ERRADAS"; break;
                        case 5: nomeColuna = "E - TAXA DE CLIENTES QUE NÃO FOI POSSÍVEL ATUALIZAR A QUILOMETRAGEM"; break;
                        case 6: nomeColuna = "F - TAXA DE CLIENTES QUE VENDEU O VEÍCULO/JÁ AGENDOU O SERVIÇO /JÁ FEZ O SERVIÇO"; break;
                    }

                    FollowUpColunaResult colunaLinha = new()
                    {
                        Coluna = Coluna,
                        Valor = nomeColuna
                    };
                    linhaResult.Colunas.Add(colunaLinha);
                    // Added to Resultado before its cells are filled. The week cells then take
                    // columns 3 onward, and the last cell lands on the Total column.
                    result.Resultado.Add(linhaResult);

                    Coluna++;

                    double percentual = 0;
                    int somaSemana = 0;

                    //Neste for calcula cada percentual e carrega a lista conforme as semanas
                    for (int Semanas = 0; Semanas < semanas.Count - 1; Semanas++)
                    {
                        // somaSemana is count A minus count C for this week, the denominator of
                        // row 1. Example: A 10, C 2 and B 4 give 4 / 8 × 100 = 50, shown as
                        // "50.00" in a culture that uses a dot for decimals.
                        somaSemana = Linha1Coluna[Semanas] - Linha3Coluna[Semanas];

                        percentual = 0;
                        switch (Linha)
                        {
                            // A zero or negative denominator yields 0 instead of a division.
                            case 1: percentual = somaSemana > 0 ? ((double)Linha2Coluna[Semanas] / somaSemana) * 100 : 0; break;
                            case 2: percentual = 100; break;
                            case 3: percentual = Linha1Coluna[Semanas] > 0 ? ((double)Linha4Coluna[Semanas] / Linha1Coluna[Semanas]) * 100 : 0; break;
                            case 4: percentual = Linha1Coluna[Semanas] > 0 ? ((double)Linha5Coluna[Semanas] / Linha1Coluna[Semanas]) * 100 : 0; break;
                            case 5: percentual = Linha1Coluna[Semanas] > 0 ? ((double)Linha6Coluna[Semanas] / Linha1Coluna[Semanas]) * 100 : 0; break;
                            case 6: percentual = Linha1Coluna[Semanas] > 0 ? ((double)Linha7Coluna[Semanas] / Linha1Coluna[Semanas]) * 100 : 0; break;
                        }

                        // The "0,0.00" format uses the current culture's group and decimal
                        // separators, always two decimals and at least two integer digits. In an
                        // English culture, 5 shows as "05.00" and 1234.5 as "1,234.50".
                        colunaLinha = new FollowUpColunaResult()
                        {
                            Coluna = Coluna,
                            Valor = string.Format("{0:0,0.00}", percentual)
                        };
                        linhaResult.Colunas.Add(colunaLinha);

                        Coluna++;
                    }
                    //Depois do laco das semanas acabar, calcula o percentual da soma total, assim evita de calcular o percentual ja calculado e preenche a ultima coluna "total"
                    somaSemana = Linha1 - Linha3;
                    percentual = 0;
                    switch (Linha)
                    {
                        case 1: percentual = somaSemana > 0 ? ((double)Linha2 / somaSemana) * 100 : 0; break;
                        case 2: percentual = 100; break;
                        case 3: percentual = Linha1 > 0 ? ((double)Linha4 / Linha1) * 100 : 0; break;
                        case 4: percentual = Linha1 > 0 ? ((double)Linha5 / Linha1) * 100 : 0; break;
                        case 5: percentual = Linha1 > 0 ? ((double)Linha6 / Linha1) * 100 : 0; break;
                        case 6: percentual = Linha1 > 0 ? ((double)Linha7 / Linha1) * 100 : 0; break;
                    }

                    // At this point Coluna equals 3 plus the number of weeks, the same column as
                    // the Total entry in the header.
                    colunaLinha = new FollowUpColunaResult()
                    {
                        Coluna = Coluna,
                        Valor = string.Format("{0:0,0.00}", percentual)
                    };
                    linhaResult.Colunas.Add(colunaLinha);

                    Coluna++;
                }
            }
            // ObterFollowUp throws when no rows come back, so a returned result always contains
            // seller blocks and the six percentage rows.
            return result;
        }
    }
}
