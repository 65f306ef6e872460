/*
 * Builds a delivery schedule for one Empresa/Revenda from the agenda rows of the configured box
 * users over a date range, and returns it either as a flat list or as a spreadsheet-style grid.
 * Both public methods call ObterEntregas, which picks the SQL dialect from BancoDados, checks the
 * box-user parameter and runs a single query. ObterListaBoxEntregas turns each row into one
 * multi-line text entry. ObterListaBoxEntregasExcel lays the same rows out as a header of hour
 * plus seven days, then blocks of rows per distinct hour, stacking several deliveries of the same
 * hour and day in consecutive rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class DadosQuadroDeEntregaModulo : BaseModulo
    {

        #region Propriedades

        /// <summary>
        /// Database type copied from the base connection in the constructor; ObterEntregas switches
        /// on it to choose between Oracle and SQL Server date functions.
        /// </summary>
        private string BancoDados { get; set; }
        #endregion

        public DadosQuadroDeEntregaModulo() {
            this.BancoDados = base.ConexaoDat.BancoDados;
        }

        private List<DadosQuadroDeEntregaModel> ObterEntregas(int Empresa, int Revenda, DateTime DtaIncial, int Dias) {

            // The returned text is inserted as it stands inside the IN list of the WHERE clause,
            // so it must already be in a form the database accepts there.
            string listaCodigoGerUsuarioBoxEntrega = new ToyParametroModulo(Empresa, Revenda).ObterUsuariosBoxEntrega();

            // A null or empty user list stops the query before it runs and raises an exception
            // carrying the numeric value of PreconditionFailed (412).
            if (string.IsNullOrEmpty(listaCodigoGerUsuarioBoxEntrega)) {
                throw new BeltaroException($"Parâmetros incompletos - Usuário Box Entrega não configurado para a Empresa/Revenda [{Empresa}.{Revenda}]", HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            string queryExtractString = "";
            string queryOrderBy = "";
            // Any database value other than ORACLE or SQLSERVER leaves both fragments empty, so
            // Hora and Dia are not selected and the rows come back unordered.
            switch (BancoDados) {
                case "ORACLE":
                    queryExtractString = @" EXTRACT(HOUR FROM (CAST (VAE.DTA_ENTREGA_PREVISTA AS TIMESTAMP))) as Hora,
                                 EXTRACT(DAY FROM (CAST (VAE.DTA_ENTREGA_PREVISTA AS TIMESTAMP))) as Dia, ";

                    // Rows are ordered by hour first, then box name, then day, so within one hour
                    // and day the grid stacks deliveries alphabetically by box.
                    queryOrderBy = @" order by EXTRACT(HOUR FROM (CAST (VAE.DTA_ENTREGA_PREVISTA AS TIMESTAMP))),
                                           GU.NOME,
                                           EXTRACT(DAY FROM (CAST (VAE.DTA_ENTREGA_PREVISTA AS TIMESTAMP))),
                                           VAE.DTA_ENTREGA_PREVISTA ";
                    break;

                case "SQLSERVER":
                    queryExtractString = $@" Datepart(hour, VAE.DTA_ENTREGA_PREVISTA) as Hora, 
                                 Datepart(day, VAE.DTA_ENTREGA_PREVISTA) as Dia, ";

                    queryOrderBy = @" order by Datepart(hour, VAE.DTA_ENTREGA_PREVISTA), 
                                           GU.NOME,
                                           Datepart(day, VAE.DTA_ENTREGA_PREVISTA),
                                           VAE.DTA_ENTREGA_PREVISTA ";
                    break;
            }

            // Model, colour and chassis come from the vehicle when present, otherwise from the
            // order, and for model and colour finally from the contact's interest, following the
            // coalesce order in the joins.
            var sql = $@"select {queryExtractString}
                                   VAE.DTA_ENTREGA_PREVISTA as DtaEntregaPrevista,
                                   GU.NOME as Box,
                                   CF.FICHA,
                                   FC.NOME as NomeCliente,
                                   FV.NOME as NomeVendedor,
                                   VM.DES_MODELO as DesModelo,
                                   VC.DES_COR as DesCorExterna,
                                   OFS.CHASSI
                              from VEI_AGENDA_ENTREGA VAE
                             inner join GER_USUARIO GU on (GU.USUARIO = VAE.USUARIO)
                             inner join VEI_PROPOSTA VP on (VP.EMPRESA = VAE.EMPRESA and VP.REVENDA = VAE.REVENDA and VP.PROPOSTA = VAE.PROPOSTA)
                             inner join CAC_FICHA CF on (CF.EMPRESA = VP.EMPRESA and CF.REVENDA = VP.REVENDA and CF.CONTATO_PRINCIPAL = VP.CONTATO)
                             inner join CAC_CONTATO CC on (CC.EMPRESA = VP.EMPRESA and CC.REVENDA = VP.REVENDA and CC.CONTATO = VP.CONTATO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = coalesce(VV.CHASSI, VPE.CHASSI))
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_MODELO VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                              left join VEI_MODELO_COR VMC on (VMC.EMPRESA = VM.EMPRESA and VMC.MODELO = VM.MODELO and VMC.ANO_FABRICACAO = VM.BUILD_YEAR and VMC.ANO_MODELO = VM.MODEL_YEAR and VMC.COR = coalesce(VV.COR,coalesce(VPE.COR,CI.COR)))
                              left join VEI_COR VC on (VC.EMPRESA = VP.EMPRESA and VC.COR = coalesce(VMC.COR, OFS.COR))
                             where VAE.USUARIO in ({listaCodigoGerUsuarioBoxEntrega})
                               and VAE.DTA_ENTREGA_PREVISTA between {CNPUtils.DataHoraPSql(DtaIncial.PrimeiraHora(), BancoDados)}
                                                                and {CNPUtils.DataHoraPSql(DtaIncial.AddDays(Dias).UltimaHora(), BancoDados)}
                               and VAE.EMPRESA = {Empresa}
                               and VAE.REVENDA = {Revenda}
                               and CF.TEMPERATURA in ('F', 'P')
                             {queryOrderBy}";


            return DbContext.ObterLista<DadosQuadroDeEntregaModel>(sql);
        }

        /// <summary>
        /// Unlike the grid method, this one throws when the query returns nothing instead of
        /// returning an empty result.
        /// </summary>
        public List<ListaQuadroDeEntregaResult> ObterListaBoxEntregas(int Empresa, int Revenda, DateTime DtaIncial, int Dias = 6) {
            List<ListaQuadroDeEntregaResult> lista = new List<ListaQuadroDeEntregaResult>();
            var resultado = ObterEntregas(Empresa, Revenda, DtaIncial, Dias);

            if (resultado != null && resultado.Count > 0) {
                foreach (var item in resultado) {
                    lista.Add(new ListaQuadroDeEntregaResult {
                        DtaEntrega = item.DtaEntregaPrevista,
                        Compromisso = $@"Box: {item.Box}{Environment.NewLine}Ficha: {item.Ficha}{Environment.NewLine}Cliente: {item.NomeCliente}{Environment.NewLine}Consultor: {item.NomeVendedor}{Environment.NewLine}{item.DesModelo}{Environment.NewLine}{item.DesCorExterna}{Environment.NewLine}Chassi: {item.Chassi}"
                    });
                }
            } else {
                throw new BeltaroException("Não foram encontrados registros para esta data!", HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            return lista;
        }

        /// <summary>
        /// Returns a header plus rows; with no data only the header is filled and Linhas stays
        /// empty.
        /// </summary>
        public QuadroDeEntregaResult ObterListaBoxEntregasExcel(int Empresa, int Revenda, DateTime DtaIncial, int Dias = 6) {
            QuadroDeEntregaResult listaGeral = new QuadroDeEntregaResult();
            var resultado = ObterEntregas(Empresa, Revenda, DtaIncial, Dias);

            int linha = 1, coluna = 1;

            //Cabeçalho
            listaGeral.Cabecalho = new QuadroDeEntregaLinhaModel { Linha = linha };
            listaGeral.Cabecalho.Colunas = new List<QuadroDeEntregaColunaModel>();
            var colunaResult = new QuadroDeEntregaColunaModel { Coluna = coluna, Valor = $"HORA" };
            listaGeral.Cabecalho.Colunas.Add(colunaResult); coluna++;
            // The header always has seven day columns, numbered 2 to 8, whatever Dias is passed
            // in.
            for (int i = 0; i < 7; i++) {
                var dataAtual = DtaIncial.AddDays(i);
                colunaResult = new QuadroDeEntregaColunaModel { Coluna = coluna, Valor = $"{dataAtual.DiaDaSemana().ToUpper()} {dataAtual.ToString("dd/MM")}" };
                listaGeral.Cabecalho.Colunas.Add(colunaResult); coluna++;
            }

            //Dados
            listaGeral.Linhas = new List<QuadroDeEntregaLinhaModel>();
            QuadroDeEntregaLinhaModel linhaResult = new QuadroDeEntregaLinhaModel();

            // linhaAtual always holds the number of the last row created so far, starting from the
            // header's row 1.
            int linhaAtual = linha;
            if (resultado != null && resultado.Count > 0) {
                // Each distinct Hora, in ascending order, opens a new block that starts with a row
                // labelled with that hour.
                foreach (var lstHora in resultado.Select(x => x.Hora).Distinct()
                                                 .OrderBy(x => x).ToList()) {
                    // linha keeps the first row of the current hour block, so every day in the
                    // block starts writing from the same row.
                    linhaAtual++; linha = linhaAtual;

                    //Define a linha da hora
                    linhaResult = new QuadroDeEntregaLinhaModel { Linha = linha };
                    linhaResult.Colunas = new List<QuadroDeEntregaColunaModel>();

                    colunaResult = new QuadroDeEntregaColunaModel { Coluna = 1, Valor = $"{lstHora}:00" };
                    linhaResult.Colunas.Add(colunaResult);
                    // Columns 2 to 8 are created empty up front so later deliveries only need to
                    // overwrite an existing cell.
                    for (int i = 2; i <= 8; i++) {
                        colunaResult = new QuadroDeEntregaColunaModel { Coluna = i, Valor = $"" };
                        linhaResult.Colunas.Add(colunaResult);
                    }
                    listaGeral.Linhas.Add(linhaResult);

                    //Itera para cada hora
                    foreach (var item in resultado.Where(x => x.Hora == lstHora).Select(x => x.Dia).Distinct().ToList()) {

                        //Atualiza a linha que vai inserir os dados
                        int linhaDados = linha;

                        //Itera os registros do dia atual
                        foreach (var dados in resultado.Where(x => x.Hora == lstHora && x.Dia == item).Select(x => x).ToList()) {
                            //Cria uma nova linha
                            if (linhaDados > linhaAtual) {
                                linhaAtual++;
                                linhaResult = new QuadroDeEntregaLinhaModel { Linha = linhaAtual };
                                linhaResult.Colunas = new List<QuadroDeEntregaColunaModel>();
                                for (int i = 1; i <= 8; i++) {
                                    colunaResult = new QuadroDeEntregaColunaModel { Coluna = i, Valor = $"" };
                                    linhaResult.Colunas.Add(colunaResult);
                                }
                                listaGeral.Linhas.Add(linhaResult);
                            }

                            // Both dates go through PrimeiraHora before subtracting, so the time
                            // of day does not change the whole-day count used to choose the
                            // column.
                            var difDias = dados.DtaEntregaPrevista.PrimeiraHora() - DtaIncial.PrimeiraHora();
                            // The column is the day offset plus 2; for example a delivery two days
                            // after DtaIncial gives Days = 2 and lands in column 4, matching the
                            // header built from DtaIncial.AddDays(i).
                            switch (difDias.Days) {
                                case 0:
                                    coluna = 2; break;
                                case 1:
                                    coluna = 3; break;
                                case 2:
                                    coluna = 4; break;
                                case 3:
                                    coluna = 5; break;
                                case 4:
                                    coluna = 6; break;
                                case 5:
                                    coluna = 7; break;
                                case 6:
                                    coluna = 8; break;
                            }

                            string compromisso = $"Box: {dados.Box}{Environment.NewLine}Ficha: {dados.Ficha}{Environment.NewLine}Cliente: {dados.NomeCliente}{Environment.NewLine}Consultor: {dados.NomeVendedor}{Environment.NewLine}{dados.DesModelo}{Environment.NewLine}{dados.DesCorExterna}{Environment.NewLine}Chassi: {dados.Chassi}";

                            //Adiciona o resultado dentro do grid
                            foreach (var hr in listaGeral.Linhas) {
                                if (hr.Linha == linhaDados) {
                                    foreach (var col in hr.Colunas) {
                                        if (col.Coluna == coluna) {
                                            col.Valor = compromisso;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                            // The next delivery of the same hour and day goes one row lower, which
                            // is what triggers the row creation above when it passes linhaAtual.
                            linhaDados++;
                        }

                    }
                }
            }
            return listaGeral;
        }
    }
}
