/*
 * Serves a vehicle stock and sales analysis screen, and runs a queued recalculation of vehicle
 * costs. ValidaCalculoCustoVeiculos reads the per-revenda cost-calculation state and date, asks
 * for confirmation by throwing an exception that carries a yes/no dialog, then marks the revenda
 * and queues CalcCustoRobo by its full name; CalcCustoRobo walks the requested revendas, moves
 * their state flag around each CalculoCustoVeiculos run and restores it on failure.
 * ConsultaPrincipalAnaliseEstoqueVeiculos assembles one large SQL statement whose pieces depend on
 * the database dialect and on many filter fields, runs it, enriches every row through
 * RetornaInformacoesAdicionais, and then derives profit, tax credit and stock-age fields;
 * CalculaLucroVeiculos aggregates the margin over that list. ObterInputsInvisiveis turns user
 * permissions into visibility flags for the screen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using MelveLin.DTO;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    ///     Módulo que realiza todas as consultas da tela de Consulta de Veículos
    /// </summary>
    public class VeiAnaliseEstoqueVendasModulo : BaseModulo
    {
        /// <summary>
        /// Shared by the query builders for permission checks and composite-key SQL fragments.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Used only by RetornaInformacoesAdicionais to turn stock days plus the family's day
        /// thresholds into a grid colour.
        /// </summary>
        private readonly ConsultaVeiculosModulo consultaVeiculosModulo = new ConsultaVeiculosModulo();
        /// <summary>
        /// Read once when the module is built. Every dialect branch compares it to "ORACLE"; any
        /// other value gets SQL Server syntax (DATEDIFF, GETDATE, string concatenation with + and
        /// CAST to varchar).
        /// </summary>
        private readonly string bancoDados = Conexao.BancoDados();
        /// <summary>
        /// CalculoCustoVeiculos calls LerParametro on this instance each time the empresa/revenda
        /// pair of the row being costed changes. ConsultaPrincipalAnaliseEstoqueVeiculos creates
        /// its own local instance and does not use this one.
        /// </summary>
        private readonly VeiculoCompartilhadoModulo veiculoCompartilhadoModulo = new VeiculoCompartilhadoModulo();
        /// <summary>
        /// Performs the per-vehicle cost calculation inside CalculoCustoVeiculos.
        /// </summary>
        private readonly CalculoCustoVeiculoModulo calculoCustoVeiculoModulo = new CalculoCustoVeiculoModulo(null);
        /// <summary>
        /// Holds the per-revenda cost-calculation state flag and last-calculation date that the
        /// request, robot and calculation methods read and write.
        /// </summary>
        private readonly VeiParametroModulo veiParametroModulo = new VeiParametroModulo();

        /// <summary>
        ///     Cria um processo a ser executado no robô
        /// </summary>
        /// <param name="request">Empresa, revenda e confirmação do usuário</param>
        /// <returns></returns>
        public string ValidaCalculoCustoVeiculos(ValidaCalculoCustoVeiculosRequest request)
        {
            // May return null when no parameter row exists; every later access uses ?. so that
            // case behaves like "never calculated".
            var parametro = veiParametroModulo.GetUltCalcCustoVeiculos(request.Empresa, request.Revenda);

            // Only the date part is kept, so any calculation stamped earlier today counts as done
            // today.
            var dtAtu = DateTime.Now.Date;

            // A state of 'E' (set by CalcCustoRobo while it runs) or 'S' (set below once a run is
            // requested) blocks a new request. A null parameter or null state does not match the
            // pattern and falls through to the date check.
            if (parametro?.SituacaoUltCalcCusto is 'E' or 'S')
            {
                // Status 412 signals the caller that the precondition failed; nothing is changed
                // in this path.
                throw new BeltaroException(
                    "Processo de Calculo de Custo de Veiculos em andamento. Caso não aguarde, poderá ocorrer inconsistências nos valores dos veículos",
                    statusCode: 412);
            }
            else if ((parametro?.DtaUltCalcCusto == null || parametro.DtaUltCalcCusto < dtAtu))
            {
                // The first call arrives without an answer, so the method stops and asks. The
                // caller is expected to repeat the request with PerguntaRealizarCalcCusto filled;
                // only "S" goes ahead, and any other non-empty value is refused.
                if (string.IsNullOrEmpty(request.PerguntaRealizarCalcCusto))
                {
                    // When DtaUltCalcCusto is null the interpolated date is empty, so the question
                    // shows no date.
                    BeltaroDialogConfirmationModel laDialog =
                        ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                            $"Processo de Calculo de Custo de Veículos realizado no dia {parametro?.DtaUltCalcCusto}! Deseja realizar o calculo de custo Hoje?");
                    // HTTP code 208 together with the dialog carries the yes/no question back to
                    // the screen instead of a plain error.
                    throw new BeltaroException("Operação necessita de confirmação", "", httpCode: 208, dialog: laDialog);
                }
                else if (request.PerguntaRealizarCalcCusto == "S")
                {
                    // Marks the revenda as requested ('S'), which is the state CalcCustoRobo later
                    // picks up and which makes a second request fail at the state check above.
                    veiParametroModulo.AlteraCalcCustoParametro(request.Empresa, request.Revenda, 'S');

                    // Throws 412 if a CalcCustoRobo process is already pending or running in the
                    // queue, so a second queue entry is not inserted.
                    VerificaSituacaoCalculoCusto();
                    // The process name is this class's namespace, class and the CalcCustoRobo
                    // method name as one string; it must match the string
                    // VerificaSituacaoCalculoCusto looks up and change together with any rename.
                    new GerFilaProcessoModulo().InsereProcesso("MelveLin.Veiculo.Modulo.VeiAnaliseEstoqueVendasModulo.CalcCustoRobo", 0, null);

                    // Returned right after queuing; the calculation itself runs later in
                    // CalcCustoRobo.
                    return "Processo de Calculo de Custo de Veiculos solicitado, aguarde!";
                }
                else
                {
                    // Reached when the user answered something other than "S".
                    throw new BeltaroException("Processo de Calculo de Custo de Veiculos não solicitado!", statusCode: 412);
                }
            }
            else
            {
                // Reached when DtaUltCalcCusto already equals today, so no new run is queued.
                return "Processo de Calculo de Custo já realizado hoje!";
            }

        }

        /// <summary>
        ///     Realiza consulta na fila de processos se possui algum processo de calculo de custo em execução
        /// </summary>
        /// <returns></returns>
        public static string VerificaSituacaoCalculoCusto()
        {
            // Looks up a pending or running queue entry by the same process name
            // ValidaCalculoCustoVeiculos inserts, within "MelveLinPrincipal". Static so it can be
            // called without building the module.
            var consultaProcesso = new GerFilaProcessoModulo().ConsultaExecucaoPendente("MelveLin.Veiculo.Modulo.VeiAnaliseEstoqueVendasModulo.CalcCustoRobo", "MelveLinPrincipal");

            // A null result means no entry is queued or running, and the success text is returned.
            if (consultaProcesso != null)
            {
                // 'P' is the queued state of the entry; the caller gets a 412 telling the user to
                // wait.
                if (consultaProcesso.Status == 'P')
                {
                    throw new BeltaroException("Processo de calculo de custo está atualmente na fila para ser processado e será executado em breve!", statusCode: 412);
                }

                // 'R' is the running state of the entry; it also blocks with 412.
                if (consultaProcesso.Status == 'R')
                {
                    throw new BeltaroException("Processo de calculo de custo está em execução!", statusCode: 412);
                }
            }

            // Any other status, or no entry at all, is treated as free; the text is informative
            // only.
            return "Nenhum processo de calculo de custo sendo executado no momento!";
        }

        /// <summary>
        ///     Rebuscar todos os veiculos solicitados para serem calculados pelo robo
        /// </summary>
        public void CalcCustoRobo()
        {
            // Fetches the revendas whose cost calculation was requested, which are the ones
            // ValidaCalculoCustoVeiculos set to 'S'.
            var veiculosSolicitados = veiParametroModulo.GetCalculoDeCustoDeVeiculosSolicitados();

            // Each revenda moves 'E' → 'R' on success, or 'E' → 'C' on error; the loop stops at
            // the first failing revenda.
            foreach (var veiculo in veiculosSolicitados)
            {
                // The try wraps both the state update and the calculation so that any failure
                // after the 'E' mark still writes 'C'.
                try
                {
                    //Começando a calcular o custo dos veiculos.
                    veiParametroModulo.AlteraCalcCustoParametro(veiculo.Empresa, veiculo.Revenda, 'E');
                    // The request carries only Usuario = 0, so Empresas, FamiliaPub and ModeloPub
                    // are empty. The query then covers every empresa above zero whose revenda was
                    // not calculated today, and permission 379 is checked for user 0.
                    CalculoCustoVeiculos(new CalculoCustoVeiculoRequest { Usuario = 0 });

                    //Finalizando o calculo desta revenda.
                    veiParametroModulo.AlteraCalcCustoParametro(veiculo.Empresa, veiculo.Revenda, 'R');
                }
                catch (Exception)
                {
                    // Records the failure state before rethrowing, so the revenda no longer sits
                    // in 'E' and ValidaCalculoCustoVeiculos will not block on it.
                    veiParametroModulo.AlteraCalcCustoParametro(veiculo.Empresa, veiculo.Revenda, 'C');
                    // Rethrows with the original stack trace, which ends the loop and leaves later
                    // revendas at their requested state.
                    throw;
                }
            }
        }

        /// <summary>
        ///     Calcula o custo dos segintes modelos
        /// </summary>
        /// <returns></returns>
        public string CalculoCustoVeiculos(CalculoCustoVeiculoRequest model)
        {
            // This local instance hides the class field of the same name for the whole method; the
            // reads and date updates at the end go through it.
            VeiParametroModulo veiParametroModulo = new VeiParametroModulo();

            // Named values for the query: :ModeloPub comes from the request and :DtaUltCalcCusto
            // is today's date without time.
            var parametros = FENLEMEXUtils.GetExpandibleObject(new
            {
                model.ModeloPub,
                DtaUltCalcCusto = DateTime.Now.Date
            });

            // Track the last empresa/revenda whose parameters were loaded. Starting at 0 makes the
            // first row with a non-zero pair trigger a load.
            int rempresa = 0, rrevenda = 0;

            // Uses old-style comma joins, so any extra table must be appended to the FROM list
            // before the WHERE clause is added.
            string consulta = $@"SELECT V.EMPRESA Empresa, 
                                   V.REVENDA_ORIGEM Revenda, 
                                   V.VEICULO Veiculo
                            FROM VEI_VEICULO V,
                                VEI_SITUACAO S,
                                VEI_PARAMETRO P ";

            // The same FamiliaPub condition guards the family filter further down; the two checks
            // must stay identical, or the query either names F and M without listing them or lists
            // them without joining them.
            if (!string.IsNullOrEmpty(model.FamiliaPub) && (model.FamiliaPub != "TODAS"))
            {
                // F and M are needed only for the family filter, which matches the vehicle's
                // chassis and model.
                consulta = consulta + ($@" , OFI_FICHA_SEGUIMENTO F, VEI_MODELO M ");
            }

            // Ties each vehicle to its situation and to the parameter row of its origin revenda,
            // whose DTA_ULT_CALC_CUSTO decides whether the vehicle is recalculated.
            consulta = consulta + ($@" WHERE V.EMPRESA  = S.EMPRESA
                          AND V.SITUACAO = S.SITUACAO
                          AND V.EMPRESA  = P.EMPRESA
                          AND V.REVENDA_ORIGEM = P.REVENDA ");

            // With permission function 379 the user also recalculates vehicles whose situation has
            // location 'F' and DISP_VENDA 'S'; without it, only location 'E'.
            if (funcoesGerais.PermissaoFuncao(model.Usuario,379))
            {
                consulta = consulta + ($@" AND ( ( S.LOCALIZACAO = 'E') or (S.LOCALIZACAO = 'F' AND S.DISP_VENDA = 'S') )");
            }
            else
            {
                consulta = consulta + ($@" AND (S.LOCALIZACAO = 'E')");
            }

            // Only revendas whose last calculation is null or earlier than today are selected, so
            // a revenda already stamped with today's date produces no rows.
            consulta = consulta + ($@" AND (P.DTA_ULT_CALC_CUSTO < :DtaUltCalcCusto
                       OR P.DTA_ULT_CALC_CUSTO IS NULL)");

            // Empresas is a separator-delimited list turned into an IN list by
            // RetornaFiltroStringParaIn; when empty, all empresas above zero are taken.
            if (!string.IsNullOrEmpty(model.Empresas))
            {
                consulta = consulta + ($@" AND V.EMPRESA IN ( {FENLEMEXUtils.RetornaFiltroStringParaIn(model.Empresas, ',')} )");
            }
            else
            {
                consulta = consulta + ($@" AND V.EMPRESA  > 0");
            }

            if (!string.IsNullOrEmpty(model.FamiliaPub) && (model.FamiliaPub != "TODAS"))
            {
                // FamiliaPub pairs use ':' between empresa and family; replacing it with '.' gives
                // the dotted pair form that GetSqlInClauseEmpresaRevenda accepts, for example
                // "1:10" becomes "1.10" and matches M.EMPRESA = 1 with M.FAMILIA = 10.
                var comandoSql = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(model.FamiliaPub.Replace(":", "."), "M.EMPRESA", "M.FAMILIA", parametros);

                // The generated clause is appended after the chassis and model joins that link F
                // and M to the vehicle.
                consulta = consulta + ($@" AND F.CHASSI = V.CHASSI 
                    AND M.EMPRESA = V.EMPRESA 
                    AND M.MODELO = V.MODELO 
                    AND  {comandoSql.Command} ");

                // The parameter object returned with the clause replaces the original one; the
                // original was passed in, so it can still bind :DtaUltCalcCusto and :ModeloPub.
                parametros = comandoSql.Parameter;
            }

            // ModeloPub narrows the run to a single model, bound by name as :ModeloPub.
            if (!string.IsNullOrEmpty(model.ModeloPub))
            {
                consulta = consulta + ($@" AND V.MODELO = :ModeloPub ");
            }

            // No ORDER BY is used, so rows of one revenda may arrive split up; the parameter
            // reload below happens on every change of pair, not once per revenda.
            var veiculos = DbContext.ObterLista<CalculoCustoVeiculosModel>(consulta, parametros);

            // A null list skips straight to the date update below.
            if (veiculos != null)
            {
                foreach (var veiculo in veiculos)
                {
                    // Reloads revenda parameters only when the pair differs from the previous row.
                    // For rows (1,1),(1,1),(1,2),(1,1) LerParametro runs three times: for the
                    // first row, for (1,2), and again for the final (1,1).
                    if (rempresa != veiculo.Empresa || rrevenda != veiculo.Revenda)
                    {
                        rempresa = veiculo.Empresa;
                        rrevenda = veiculo.Revenda;
                        veiculoCompartilhadoModulo.LerParametro(veiculo.Empresa, veiculo.Revenda);
                    }
                    // Each vehicle is costed as of today's date; the two trailing zeros are passed
                    // unchanged for every vehicle.
                    calculoCustoVeiculoModulo.CalculoCustoVeiculo(veiculo.Veiculo, DateTime.Now.Date, veiculo.Empresa, veiculo.Revenda, 0, 0);
                }
            }

            // Runs even when no vehicle matched, so the revendas returned for the same Empresas
            // list get their date updated either way.
            var empresasAlteradas = veiParametroModulo.GetDtaUltCalcCustoEmpresas(model.Empresas);
            foreach (var empresaAlterada in empresasAlteradas)
            {
                // The main query skips any revenda whose DTA_ULT_CALC_CUSTO is not before today,
                // so once this update writes today's date, another run on the same day selects
                // nothing for that revenda.
                veiParametroModulo.UpdateDtaUltCalcCusto(empresaAlterada.Empresa, empresaAlterada.Revenda);
            }

            // The text starts with a space and is returned whether or not any vehicle was costed.
            return " Calculos atualizados com sucesso!";
        }

        /// <summary>
        ///     Consulta Principal Analise Estoque dos Veiculos da tela de Consulta de Veiculos
        /// </summary>
        /// <returns></returns>
        public List<ConsultaAnaliseEstoqueResult> ConsultaPrincipalAnaliseEstoqueVeiculos(
            ParametrosConsultaAnaliseEstoque parametros)
        {
            // Multiplier that turns the price-table ratio into a percentage for PercTabela.
            const int precoTabelaPreco = 100;
            var parametroModulo = new VeiParametroModulo();
            // This local instance hides the class field; its LerParametro call below loads the
            // parameters for the requested empresa and revenda.
            var veiculoCompartilhadoModulo = new VeiculoCompartilhadoModulo();
            var consutaAnaliseEstoque = new ConsultaAnaliseEstoqueResult();
            var veiVeiculoModulo = new VeiVeiculoModulo();

            veiculoCompartilhadoModulo.LerParametro(parametros.Empresa, parametros.Revenda);

            // The brand decides whether BuscaParametrosEstoque is called with the "RENA" check
            // set.
            var marca = GerMarcaModulo.ObterMarca(parametros.Empresa, parametros.Revenda);
            // Filled later with the date column that the purchase-date filters compare against.
            var condicao = string.Empty;

            // With no revenda filter, the request's own pair is used, for example Empresa 1 and
            // Revenda 3 give "1.3", so the query is never unfiltered by revenda.
            if (string.IsNullOrEmpty(parametros.ConRevenda))
            {
                parametros.ConRevenda = parametros.Empresa + "." + parametros.Revenda;
            }
            // Rejects an end date earlier than the start date. If the end date is null the lifted
            // comparison is false, so only a start date passes without error.
            if (parametros.ConDataDespesaIni != null && (parametros.ConDataDespesaFim?.Date < parametros.ConDataDespesaIni?.Date))
            {
                throw new BeltaroException("Data final inferior a data inicial informada.", statusCode: 412);
            }

            // The statement is built by appending fragments in SELECT, FROM, WHERE, ORDER BY
            // order; every fragment must keep that order and its leading or trailing commas.
            var comm = string.Empty;
            // Column aliases must match ConsultaAnaliseEstoqueResult property names, because the
            // rows are mapped by name.
            comm = comm + (@"  SELECT 
                        REV.NOME_FANTASIA AS NomeFantasia,
                        VEI.OPCIONAIS AS Opcionais, 
                        FIC.EDICAO AS Edicao,
                        VEI.EMPRESA AS Empresa, 
                        VEI.DTA_ENTRADA_ESTOQUE DtaEntradaEstoque, ");

            // DiasDiferenca is computed per dialect here, but the C# loop at the end recomputes it
            // from DtaEntradaEstoque and the sale date and overwrites this value.
            if (bancoDados == "ORACLE")
            {
                // Oracle date subtraction of truncated dates gives whole days.
                comm = comm + (@" (TRUNC(SYSDATE) - TRUNC(DTA_ENTRADA_ESTOQUE) ) AS DiasDiferenca, ");
            }
            else
            {
                // SQL Server form: days from stock entry to the current date.
                comm = comm + (@" DATEDIFF(day, VEI.DTA_ENTRADA_ESTOQUE, GETDATE()) AS DiasDiferenca, ");
            }

            comm = comm + ($@"VEI.REVENDA_ORIGEM AS RevendaOrigem,
                        VEI.EXIBE_SITE_CARCLICK AS ExibeSiteCarClick,
                        VEI.VEICULO AS Veiculo, 
                        MOD.DES_MODELO AS DescricaoModelo,
                        FIC.ANO_FABRICACAO AS AnoFabricacao, 
                        FIC.ANO_MODELO AS AnoModelo,
                        FIC.PLACA AS Placa, 
                        VEI.DTA_COMPRA_FABRICA AS DtaCompra,
                        FIC.CHASSI AS Chassi,
                        FIC.ACABAMENTO AS Acabamento,
                        FIC.DTA_GARANTIA_USADO AS DtaGarantiaUsado,
                        FIC.IDENTIFICACAO AS Identificacao,
                        (SELECT DES_LOCALIZACAO
                         FROM VEI_LOCALIZACAO
                         WHERE LOCALIZACAO = VEI.LOCALIZACAO) AS Localizacao,
                    (select VME.DTA_VALIDADE_LISTA_VW 
                      from VEI_MODELO_EDICAO VME 
                      where VME.MODELO = MOD.MODELO 
                        and VME.EMPRESA = :Empresa
                        and VME.EMPRESA = FIC.EMPRESA 
                        and VME.MODELO = FIC.MODELO   
                        and VME.EDICAO = FIC.EDICAO   
                        and VME.ANO_MODELO = FIC.ANO_MODELO 
                         ) DtaValidadeListaVw,
                        COR.DES_COR AS DescricaoCor, 
                        FIC.COMBUSTIVEL AS Combustivel,
                        FIC.PORTAS AS Portas, 
                        MOD.FAMILIA AS Familia,
                        FAM.DES_FAMILIA AS DescricaoFamilia, 
                        FAM.MARCA AS Marca,
                        VEI.DTA_ENTRADA AS DataCompra,
                        VEI.DTA_VENDA AS DataVenda, 
                        VEI.QUILOMETRAGEM AS KmAtual,
                        VEI.TIPO_VENDA AS TipoVenda,
                        VEI.VAL_PRESENTE_VENDA AS ValorPresenteVenda, 
                        VEI.PRECO_CONCESSIONARIA AS PrecoConcessionaria,
                        VEI.SITUACAO AS Situacao, 
                        VTC.DES_COMERCIALIZACAO AS DesTipoComercializacao,
                        MOD.MODELO AS Modelo,
                        FAM.TEMPO_ESTOQUE_DIF AS TempoEstoqueDiferenca, 
                        FAM.QTD_DIAS_INI_CINZA AS QtdDiasInicioCinza,
                        FAM.QTD_DIAS_INI_VERDE AS QtdDiasInicioVerde, 
                        FAM.QTD_DIAS_INI_AZUL AS QtdDiasInicioAzul,
                        FAM.QTD_DIAS_INI_VERMELHO AS QtdDiasInicioVermelho, 
                        FAM.QTD_DIAS_INI_PRETO AS QtdDiasInicioPreto,
                        FAM.QTD_DIAS_FIM_VERDE AS QtdDiasFimVerde, 
                        FAM.QTD_DIAS_FIM_AZUL AS QtdDiasFimAzul,
                        FAM.QTD_DIAS_FIM_VERMELHO AS QtdDiasFimVermelho, 
                        FAM.QTD_DIAS_FIM_PRETO AS QtdDiasFimPreto,
                        FAM.QTD_DIAS_FIM_CINZA AS QtdDiasFimCinza,");

            // With titles listed, DtaVencimento is the latest due date of the entry invoice's
            // payable titles of type 'CP' with status 'EM' or 'PP', and Status is the highest
            // status among its 'PT' titles; the C# loop later shows "PAGO" when only paid titles
            // exist.
            if (parametros.ListarDadosTitulos == 'S')
            {
                comm = comm + ($@" (SELECT MAX(FTP.DTA_VENCIMENTO)
                                FROM   FAT_MOVIMENTO_CAPA FME,
                                    FIN_TITULO FTP      
                                WHERE  VEI.EMPRESA_NFENTRADA       = FME.EMPRESA           
                                AND    VEI.REVENDA_NFENTRADA        = FME.REVENDA            
                                AND    VEI.NUMERO_NOTA_NFENTRADA    = FME.NUMERO_NOTA_FISCAL  
                                AND    VEI.SERIE_NOTA_NFENTRADA     = FME.SERIE_NOTA_FISCAL   
                                AND    VEI.TIPO_TRANSACAO_NFENTRADA = FME.TIPO_TRANSACAO      
                                AND    VEI.CONTADOR_NFENTRADA       = FME.CONTADOR    
                                AND    FME.EMPRESA            =   FTP.EMPRESA         
                                AND    FME.REVENDA            =   FTP.REVENDA         
                                AND    FME.NUMERO_NOTA_FISCAL =   FTP.TITULO             
                                AND    FTP.STATUS IN ('EM', 'PP')  
                                AND    FME.CLIENTE            =   FTP.CLIENTE         
                                AND    'CP'                  =   FTP.TIPO  )            
                            AS DtaVencimento,
                            (SELECT MAX(FTP.Status)
                                FROM   FAT_MOVIMENTO_CAPA FME,                  
                                    FIN_TITULO FTP                  
                                WHERE  VEI.EMPRESA_NFENTRADA       = FME.EMPRESA               
                                AND    VEI.REVENDA_NFENTRADA        = FME.REVENDA              
                                AND    VEI.NUMERO_NOTA_NFENTRADA    = FME.NUMERO_NOTA_FISCAL  
                                AND    VEI.SERIE_NOTA_NFENTRADA     = FME.SERIE_NOTA_FISCAL   
                                AND    VEI.TIPO_TRANSACAO_NFENTRADA = FME.TIPO_TRANSACAO      
                                AND    VEI.CONTADOR_NFENTRADA       = FME.CONTADOR    
                                AND    FME.EMPRESA            =   FTP.EMPRESA         
                                AND    FME.REVENDA            =   FTP.REVENDA         
                                AND    FME.NUMERO_NOTA_FISCAL =   FTP.TITULO             
                                AND    FTP.STATUS IN ('PT')  
                                AND    FME.CLIENTE            =   FTP.CLIENTE         
                                AND    'CP'                  =   FTP.TIPO  )            
                            AS Status,"
                );
            }
            else
            {
                // Without titles the same two columns are returned as null, so the column list
                // keeps the same shape in both cases.
                comm = comm + (@" null DtaVencimento,
	                          null Status,");
            }
            // NFV is joined only in sales mode (ConOpcao 1) when a sale value filter is set or
            // ConsiderarDeptoVendas is 'S'; every reference to NFV must sit behind a condition
            // that also triggers that join.
            if (parametros.ConOpcao == 1)
            {
                if (parametros.ConsiderarDeptoVendas == 'S')
                {
                    // Prefers the department on the exit invoice and falls back to the vehicle's
                    // own department when the invoice has none.
                    comm = comm + ($@"       COALESCE(NFV.DEPARTAMENTO,VEI.DEPARTAMENTO) Departamento, ");
                }
                else
                {
                    comm = comm + ($@"       VEI.DEPARTAMENTO AS Departamento, ");
                }
            }
            else
            {
                // Stock mode always reads the vehicle's own department.
                comm = comm + (@"       VEI.DEPARTAMENTO AS Departamento, ");
            }
            // DiasEstoque: for an unsold vehicle, days from the start date up to now; for a sold
            // one, days from the start date to DTA_VENDA. PAR.DTA_CALCULO_ESTOQUE chooses the
            // start: '1' correction start, '2' factory billing date, anything else entry date.
            comm = comm + (@"       VEI.NOVO_USADO as NovoUsado,
                               VEI.VAL_COMPRA as ValorCompra,
                   CAST(CASE WHEN VEI.DTA_VENDA IS NULL THEN CASE " );

            // Oracle subtracts CURRENT_DATE from a DATE; the other branch uses CURRENT_TIMESTAMP
            // with DATETIME. The CASE text must be closed by the END appended next.
            if (bancoDados == "ORACLE" )
            {
                // Example: unsold vehicle, parameter '3' and DTA_ENTRADA ten days ago gives
                // DiasEstoque 10 after the INTEGER cast.
                comm = comm + ($@" PAR.DTA_CALCULO_ESTOQUE WHEN '1' THEN CURRENT_DATE-CAST(VEI.DTA_INICIO_CORRECAO AS DATE)
			WHEN '2' THEN CURRENT_DATE-CAST(VEI.DTA_FAT_FABRICA AS DATE)
			ELSE CURRENT_DATE-CAST(VEI.DTA_ENTRADA AS DATE) " );
            }
            else
            {
                comm = comm + ($@" PAR.DTA_CALCULO_ESTOQUE WHEN '1' THEN CURRENT_TIMESTAMP-CAST(VEI.DTA_INICIO_CORRECAO AS DATETIME)
		        WHEN '2' THEN CURRENT_TIMESTAMP-CAST(VEI.DTA_FAT_FABRICA AS DATETIME)
		        ELSE CURRENT_TIMESTAMP-CAST(VEI.DTA_ENTRADA AS DATETIME) ");
            }

            comm = comm + ($@"END
                     ELSE CASE PAR.DTA_CALCULO_ESTOQUE
                            WHEN '1' THEN VEI.DTA_VENDA-VEI.DTA_INICIO_CORRECAO
                            WHEN '2' THEN VEI.DTA_VENDA-VEI.DTA_FAT_FABRICA
                                       ELSE VEI.DTA_VENDA-VEI.DTA_ENTRADA
                          END
                   END AS INTEGER) DiasEstoque,
                   VEI.VAL_CUSTO_CONTABIL as ValorCustoContabil,
                   COALESCE((SELECT SUM(VVC.VAL_HISTORICO) 
                          FROM VEI_VEICULO_CUSTEIO VVC, 
                               VEI_FORMULA_LINHA   VFL 
                         WHERE VVC.EMPRESA = VEI.EMPRESA 
                           AND VVC.VEICULO = VEI.VEICULO 
                           AND VVC.EMPRESA = VFL.EMPRESA 
                           AND VVC.FORMULA = VFL.FORMULA 
                           AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                           AND VFL.CUSTO_TOTAL = '+'
                           AND VFL.STATUS  = 'A'   
                         GROUP BY VVC.EMPRESA, VVC.VEICULO),0)-
                   COALESCE((SELECT SUM(VVC.VAL_HISTORICO)
                          FROM VEI_VEICULO_CUSTEIO VVC,
                               VEI_FORMULA_LINHA   VFL 
                         WHERE VVC.EMPRESA = VEI.EMPRESA
                           AND VVC.VEICULO = VEI.VEICULO
                           AND VVC.EMPRESA = VFL.EMPRESA
                           AND VVC.FORMULA = VFL.FORMULA
                           AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                           AND VFL.CUSTO_TOTAL = '-'
                           AND VFL.STATUS  = 'A'   
                         GROUP BY VVC.EMPRESA, VVC.VEICULO),0) ValorHistrorico,
                   COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                          FROM VEI_VEICULO_CUSTEIO VVC,
                               VEI_FORMULA_LINHA   VFL 
                         WHERE VVC.EMPRESA = VEI.EMPRESA
                           AND VVC.VEICULO = VEI.VEICULO
                           AND VVC.EMPRESA = VFL.EMPRESA
                           AND VVC.FORMULA = VFL.FORMULA
                           AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                           AND VFL.CUSTO_TOTAL = '+'
                           AND VFL.STATUS  = 'A'   
                         GROUP BY VVC.EMPRESA, VVC.VEICULO),0)-
                   COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                          FROM VEI_VEICULO_CUSTEIO VVC,
                               VEI_FORMULA_LINHA   VFL
                         WHERE VVC.EMPRESA = VEI.EMPRESA
                           AND VVC.VEICULO = VEI.VEICULO
                           AND VVC.EMPRESA = VFL.EMPRESA
                           AND VVC.FORMULA = VFL.FORMULA
                           AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                           AND VFL.CUSTO_TOTAL = '-'
                           AND VFL.STATUS  = 'A'   
                         GROUP BY VVC.EMPRESA, VVC.VEICULO),0) ValorPresente,
                   PAR.VAL_VEICULO_C_R ValVeiculoCR,
                   PAR.IMPRIME_VALOR_OPCIONAIS_REL as ImprimeValorOpcionaisRel,
                   PAR.UTILIZA_PRECO_EDICAO UtilizaPrecoEdicao,
                   PAR.UTILIZA_PRECO_PACOTE UtilizaPrecoPacote,
                   FIC.PACOTE,
                   CASE FIC.TIPO_PINTURA
                     WHEN 'M' THEN COALESCE(MOD.PRECO_PUBLICO, 0)+COALESCE(MOD.VAL_PINTURA_M, 0)
                     WHEN 'P' THEN COALESCE(MOD.PRECO_PUBLICO, 0)+COALESCE(MOD.VAL_PINTURA_P, 0)
                     WHEN 'E' THEN COALESCE(MOD.PRECO_PUBLICO, 0)+COALESCE(MOD.VAL_PINTURA_E, 0)
                     ELSE COALESCE(MOD.PRECO_PUBLICO, 0)
                   END PRECO_PUBLICO,
                   REV.MARCA MARCA_REVENDA,
                   COALESCE((select FV.NOME
                               from FAT_NOTAS_VENDEDOR FNV, FAT_VENDEDOR FV
                              where FNV.EMPRESA = FV.EMPRESA
                                and FNV.REVENDA = FV.REVENDA
                                and FNV.VENDEDOR = FV.VENDEDOR
                                and FNV.EMPRESA = VEI.EMPRESA_NFSAIDA
                                and FNV.REVENDA = VEI.REVENDA_NFSAIDA
                                and FNV.NUMERO_NOTA_FISCAL = VEI.NUMERO_NOTA_NFSAIDA
                                and FNV.SERIE_NOTA_FISCAL = VEI.SERIE_NOTA_FISCAL_NFSAIDA
                                and FNV.TIPO_TRANSACAO = VEI.TIPO_TRANSACAO_NFSAIDA
                                and FNV.CONTADOR = VEI.CONTADOR_NFSAIDA),
                            (select NOME
                               from FAT_VENDEDOR
                              where EMPRESA = VEI.EMPRESA_VENDEDOR_VD
                                and REVENDA = VEI.REVENDA_VENDEDOR_VD
                                and VENDEDOR = VEI.VENDEDOR_VD)) Vendedor,
                            CASE
		            WHEN (
		            SELECT
			            COUNT(*)
		            FROM
			            FAT_MOVIMENTO_CAPA FMV
		            WHERE
			            (VEI.EMPRESA_NFSAIDA = FMV.EMPRESA)
				            AND (VEI.REVENDA_NFSAIDA = FMV.REVENDA)
					            AND (VEI.NUMERO_NOTA_NFSAIDA = FMV.NUMERO_NOTA_FISCAL)
						            AND (VEI.SERIE_NOTA_FISCAL_NFSAIDA = FMV.SERIE_NOTA_FISCAL)
							            AND (VEI.TIPO_TRANSACAO_NFSAIDA = FMV.TIPO_TRANSACAO)
								            AND (VEI.CONTADOR_NFSAIDA = FMV.CONTADOR)
									            AND (FMV.FATOPERACAO_ORIGINAL > 0))>0 THEN 'S'
		            ELSE 'N'
	            END Devolucoes,
	            CASE
		            WHEN (
		            SELECT
			            COUNT(*)
		            FROM
			            FAT_MOVIMENTO_CAPA FMV
		            WHERE
			            (VEI.EMPRESA_NFSAIDA = FMV.EMPRESA)
				            AND (VEI.REVENDA_NFSAIDA = FMV.REVENDA)
					            AND (VEI.NUMERO_NOTA_NFSAIDA = FMV.NUMERO_NOTA_FISCAL)
						            AND (VEI.SERIE_NOTA_FISCAL_NFSAIDA = FMV.SERIE_NOTA_FISCAL)
							            AND (VEI.TIPO_TRANSACAO_NFSAIDA = FMV.TIPO_TRANSACAO)
								            AND (VEI.CONTADOR_NFSAIDA = FMV.CONTADOR)
									            AND (FMV.FATOPERACAO_ORIGINAL = 0))>0 THEN 'S'
		            ELSE 'N'
	            END Vendido,
	            CASE
		            WHEN (
		            SELECT
			            COUNT(*)
		            FROM
			            VEI_VEICULO
		            WHERE
			            EMPRESA = Vei.EMPRESA
			            AND VEICULO = Vei.VEICULO
			            AND TIPO_VENDA IN ('F', 'D')) > 0 THEN 'S'
		            ELSE 'N'
	            END VendaDir,
	            CASE
		            WHEN (
		            SELECT
			            COUNT(*)
		            FROM
			            VEI_PEDIDO
		            WHERE
			            EMPRESA = FIC.EMPRESA
			            AND MODELO = FIC.MODELO
			            AND SITUACAO IN ('2', '1')) > 0 THEN 'S'
		            ELSE 'N'
	            END Pedido,
	            CASE
		            WHEN (
		            SELECT
			            COUNT(*)
		            FROM
			            VEI_PROPOSTA VPR
		            WHERE
			            VPR.EMPRESA = VEI.EMPRESA
			            AND VPR.VEICULO = VEI.VEICULO
			            AND VPR.SITUACAO IN ('0', '1', '2', '5')) > 0 THEN 'S'
		            ELSE 'N'
	            END TemProposta,
	            CASE
		            WHEN (VEI.SITUACAO IN (
		            SELECT
			            SITUACAO
		            FROM
			            VEI_SITUACAO
		            WHERE
			            EMPRESA = VEI.EMPRESA
			            AND LOCALIZACAO = 'E')
		            AND VEI.SITUACAO NOT IN (
		            SELECT
			            COALESCE(SITUACAO,
			            ' ')
		            FROM
			            VEI_PARAMETRO
		            WHERE
			            EMPRESA = VEI.EMPRESA
			            AND REVENDA = VEI.REVENDA_ORIGEM)) THEN 'S'
		            ELSE 'N'
	            END Contabil,
	            CASE
		            VEI.SITUACAO WHEN (
		            SELECT
			            SITUACAO
		            FROM
			            VEI_PARAMETRO
		            WHERE
			            EMPRESA = VEI.EMPRESA
			            AND REVENDA = VEI.REVENDA_ORIGEM) THEN 'S'
		            ELSE 'N'
	            END Transito,
	            CASE
		            WHEN (VEI.SITUACAO IN (
		            SELECT
			            SITUACAO
		            FROM
			            VEI_SITUACAO
		            WHERE
			            EMPRESA = VEI.EMPRESA
			            AND LOCALIZACAO = 'E')
		            AND VEI.RESERVADO = 'S'
		            AND VEI.DTA_FIM_RESERVA >  {FENLEMEXUtils.DataHoraPSql(DateTime.Now, bancoDados)}
			            AND VEI.VEICULO NOT IN (
			            SELECT
				            VEICULO
			            FROM
				            VEI_PROPOSTA
			            WHERE
				            EMPRESA = VEI.EMPRESA
				            AND VEICULO = VEI.VEICULO
				            AND SITUACAO IN ('2', '5'))) THEN 'S'
		            ELSE 'N'
	            END Reservado,
	            CASE
		            WHEN (
		            SELECT
			            COUNT(*)
		            FROM
			            VEI_PROPOSTA
		            WHERE
			            EMPRESA = VEI.EMPRESA
			            AND VEICULO = VEI.VEICULO
			            AND SITUACAO IN ('2', '5')) > 0 THEN 'S'
		            ELSE 'N'
	            END Negociado,
                            (
	                            select
		                            distinct 'PT'
	                            from
		                            FIN_TITULO_PAGAMENTO TT,
		                            FAT_MOVIMENTO_CAPA FT,
		                            FAT_CLIENTE FC
	                            where
		                            VEI.EMPRESA_NFENTRADA = FT.EMPRESA
		                            and VEI.REVENDA_NFENTRADA = FT.REVENDA
		                            and VEI.NUMERO_NOTA_NFENTRADA = FT.NUMERO_NOTA_FISCAL
		                            and VEI.SERIE_NOTA_NFENTRADA = FT.SERIE_NOTA_FISCAL
		                            and VEI.TIPO_TRANSACAO_NFENTRADA = FT.TIPO_TRANSACAO
		                            and VEI.CONTADOR_NFENTRADA = FT.CONTADOR
		                            and FT.EMPRESA = TT.EMPRESA
		                            and FT.REVENDA = TT.REVENDA_PAGAMENTO
		                            and FT.OPERACAO = TT.OPERACAO
		                            and FT.CLIENTE = FC.CLIENTE
		                            and TT.TIPO = 'AD' ) StatusAdiantamento,
                (
	                select
		                CASE
                          WHEN MAX(FTP.status) = 'PT' THEN
                           'S'
                          ELSE
                           'N'
                        END Pago
	                from
		                FAT_MOVIMENTO_CAPA FME,
		                FIN_TITULO FTP
	                where
		                VEI.EMPRESA_NFENTRADA = FME.EMPRESA
		                and VEI.REVENDA_NFENTRADA = FME.REVENDA
		                and VEI.NUMERO_NOTA_NFENTRADA = FME.NUMERO_NOTA_FISCAL
		                and VEI.SERIE_NOTA_NFENTRADA = FME.SERIE_NOTA_FISCAL
		                and VEI.TIPO_TRANSACAO_NFENTRADA = FME.TIPO_TRANSACAO
		                and VEI.CONTADOR_NFENTRADA = FME.CONTADOR
		                and FME.EMPRESA = FTP.EMPRESA
		                and FME.REVENDA = FTP.REVENDA
		                and FME.NUMERO_NOTA_FISCAL = FTP.TITULO
		                and FME.CLIENTE = FTP.CLIENTE
		                and 'CP' = FTP.TIPO
		                and ftp.val_titulo >= (
		                select
			                MAX(x.val_titulo)
		                from
			                fin_titulo x
		                where
			                FME.EMPRESA = x.EMPRESA
			                and FME.REVENDA = x.REVENDA
			                and FME.NUMERO_NOTA_FISCAL = x.TITULO
			                and FME.CLIENTE = x.CLIENTE
			                and 'CP' = x.TIPO )) SitVeic,
                coalesce ((
	                select
		                CLI.NOME
	                FROM
		                FAT_MOVIMENTO_CAPA N2,
		                FAT_CLIENTE CLI
	                WHERE
		                N2.EMPRESA = VEI.EMPRESA_NFSAIDA
		                and N2.REVENDA = VEI.REVENDA_NFSAIDA
		                and N2.NUMERO_NOTA_FISCAL = VEI.NUMERO_NOTA_NFSAIDA
		                and N2.SERIE_NOTA_FISCAL = VEI.SERIE_NOTA_FISCAL_NFSAIDA
		                and N2.TIPO_TRANSACAO = VEI.TIPO_TRANSACAO_NFSAIDA
		                and N2.CONTADOR = VEI.CONTADOR_NFSAIDA
		                and N2.CLIENTE = CLI.CLIENTE),
	                (
	                SELECT
		                MAX(CLI.NOME)
	                FROM
		                VEI_PROPOSTA VPR,
		                CAC_CONTATO CAC,
		                FAT_CLIENTE CLI
	                WHERE
		                CAC.EMPRESA = VPR.EMPRESA
		                AND CAC.REVENDA = VPR.REVENDA
		                AND CAC.CONTATO = VPR.CONTATO
		                AND CLI.CLIENTE = CAC.CLIENTE
		                AND VPR.EMPRESA = VEI.EMPRESA
		                AND VPR.VEICULO = VEI.VEICULO))Cliente,
                    COALESCE((
	                    SELECT
		                    SUM(VVC.val_historico)
	                    FROM
		                    vei_veiculo_custeio VVC,
		                    vei_formula_linha VFL
	                    WHERE
		                    VVC.empresa = VEI.empresa
		                    AND VVC.veiculo = VEI.veiculo
		                    AND VVC.empresa = VFL.empresa
		                    AND VVC.formula = VFL.formula
		                    AND VVC.linha_formula = VFL.linha_formula
		                    AND VFL.soma_outras_despesas = 'S'
		                    AND VFL.status = 'A'
	                    GROUP BY
		                    VVC.empresa,
		                    VVC.veiculo),
	                    0) OutrasDespesas,
                    COALESCE((
	                SELECT
		                SUM(VVC.VAL_PRESENTE)
	                FROM
		                VEI_VEICULO_CUSTEIO VVC,
		                VEI_FORMULA_LINHA VFL
	                WHERE
		                VVC.EMPRESA = VEI.EMPRESA
		                AND VVC.VEICULO = VEI.VEICULO
		                AND VVC.EMPRESA = VFL.EMPRESA
		                AND VVC.FORMULA = VFL.FORMULA
		                AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
		                AND VFL.PRECO_VISTA = '-'
		                AND VFL.STATUS = 'A'
	                GROUP BY
		                VVC.EMPRESA,
		                VVC.VEICULO),
	                0) PrecoVistaPresente,
                    (
	                select
		                FMCS.TOT_NOTA_FISCAL - COALESCE(FMCS.VALDESCONTO,
		                0)
	                from
		                FAT_MOVIMENTO_CAPA FMCS
	                where
		                VEI.EMPRESA_NFSAIDA = FMCS.EMPRESA
		                and VEI.REVENDA_NFSAIDA = FMCS.REVENDA
		                and VEI.NUMERO_NOTA_NFSAIDA = FMCS.NUMERO_NOTA_FISCAL
		                and VEI.SERIE_NOTA_FISCAL_NFSAIDA = FMCS.SERIE_NOTA_FISCAL
		                and VEI.TIPO_TRANSACAO_NFSAIDA = FMCS.TIPO_TRANSACAO
		                and VEI.CONTADOR_NFSAIDA = FMCS.CONTADOR) ValorVendaNotaSaida,
                    COALESCE((
	                SELECT
		                SUM(VVC.VAL_HISTORICO)
	                FROM
		                VEI_VEICULO_CUSTEIO VVC,
		                VEI_FORMULA_LINHA VFL
	                WHERE
		                VVC.EMPRESA = VEI.EMPRESA
		                AND VVC.VEICULO = VEI.VEICULO
		                AND VVC.EMPRESA = VFL.EMPRESA
		                AND VVC.FORMULA = VFL.FORMULA
		                AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
		                AND VFL.PRECO_VISTA = '-'
		                AND VFL.STATUS = 'A'
	                GROUP BY
		                VVC.EMPRESA,
		                VVC.VEICULO),
	                0) PrecoVistaHistorico,
                FMCE.VAL_BASE_ICM_RETIDO ValBaseICMRetido,
	                coalesce ((
	                select " );

            // The phone column concatenates DDD and number from the exit invoice client, falling
            // back to the proposal contact's client; Oracle uses ||, the other dialect casts to
            // varchar and uses +.
            if (bancoDados == "ORACLE") {
                comm = comm + ($@" CLI.DDD_CELULAR || ' ' || CLI.CELULAR " );
            }
            else
            {
                comm = comm + ($@" cast(CLI.DDD_CELULAR as varchar(1000))+ ' ' + cast(CLI.CELULAR as varchar(1000)) " );
            }

            // The fallback for Celular and for Email takes MAX over all proposals of the vehicle,
            // so with several proposals one client's data is returned.
            comm = comm + ($@" FROM
		                FAT_MOVIMENTO_CAPA N2,
		                FAT_CLIENTE CLI
	                WHERE
		                N2.EMPRESA = VEI.EMPRESA_NFSAIDA
		                and N2.REVENDA = VEI.REVENDA_NFSAIDA
		                and N2.NUMERO_NOTA_FISCAL = VEI.NUMERO_NOTA_NFSAIDA
		                and N2.SERIE_NOTA_FISCAL = VEI.SERIE_NOTA_FISCAL_NFSAIDA
		                and N2.TIPO_TRANSACAO = VEI.TIPO_TRANSACAO_NFSAIDA
		                and N2.CONTADOR = VEI.CONTADOR_NFSAIDA
		                and N2.CLIENTE = CLI.CLIENTE),
	                (
	                SELECT " );
            // The fallback needs the same dialect split because it concatenates inside MAX.
            if (bancoDados == "ORACLE")
            {
                comm = comm + ($@" MAX(TO_CHAR(CLI.DDD_CELULAR) || ' ' || TO_CHAR(CLI.CELULAR)) " );
            }
            else
            {
                comm = comm + ($@" MAX(cast(CLI.DDD_CELULAR as varchar(1000))+ ' ' + cast(CLI.CELULAR as varchar(1000))) " );
            }

            // ValReceitas starts here: a sum of vehicle expense values whose expense type has
            // SINAL '+', closed after the optional filters below.
            comm = comm + ($@" FROM
		                VEI_PROPOSTA VPR,
		                CAC_CONTATO CAC,
		                FAT_CLIENTE CLI
	                WHERE
		                CAC.EMPRESA = VPR.EMPRESA
		                AND CAC.REVENDA = VPR.REVENDA
		                AND CAC.CONTATO = VPR.CONTATO
		                AND CLI.CLIENTE = CAC.CLIENTE
		                AND VPR.EMPRESA = VEI.EMPRESA
		                AND VPR.VEICULO = VEI.VEICULO)) Celular,
	                coalesce ( (
	                select
		                coalesce(CLI.E_MAIL_TRABALHO,
		                CLI.E_MAIL_CASA)
	                FROM
		                FAT_MOVIMENTO_CAPA N2,
		                FAT_CLIENTE CLI
	                WHERE
		                N2.EMPRESA = VEI.EMPRESA_NFSAIDA
		                and N2.REVENDA = VEI.REVENDA_NFSAIDA
		                and N2.NUMERO_NOTA_FISCAL = VEI.NUMERO_NOTA_NFSAIDA
		                and N2.SERIE_NOTA_FISCAL = VEI.SERIE_NOTA_FISCAL_NFSAIDA
		                and N2.TIPO_TRANSACAO = VEI.TIPO_TRANSACAO_NFSAIDA
		                and N2.CONTADOR = VEI.CONTADOR_NFSAIDA
		                and N2.CLIENTE = CLI.CLIENTE),
	                (
	                SELECT
		                coalesce(MAX(CLI.E_MAIL_TRABALHO),
		                MAX(CLI.E_MAIL_CASA))
	                FROM
		                VEI_PROPOSTA VPR,
		                CAC_CONTATO CAC,
		                FAT_CLIENTE CLI
	                WHERE
		                CAC.EMPRESA = VPR.EMPRESA
		                AND CAC.REVENDA = VPR.REVENDA
		                AND CAC.CONTATO = VPR.CONTATO
		                AND CLI.CLIENTE = CAC.CLIENTE
		                AND VPR.EMPRESA = VEI.EMPRESA
		                AND VPR.VEICULO = VEI.VEICULO)) Email,
                   COALESCE((SELECT SUM(VDV.VAL_DESPESA_VEICULO) 
                          FROM VEI_DESPESA_VEICULO VDV, 
                               VEI_DESPESA VDE   
                         WHERE VDV.EMPRESA = VEI.EMPRESA 
                           AND VDV.VEICULO = VEI.VEICULO 
                           AND VDV.EMPRESA = VDE.EMPRESA 
                           AND VDV.DESPESA = VDE.DESPESA ");

            // The chosen list restricts receipts only when MostrarTodas is 'N'; with any other
            // value every receipt type is summed.
            if (!string.IsNullOrEmpty(parametros.Receitas))
            {
                if (parametros.MostrarTodas == 'N')
                {
                    // Receitas is placed into an IN list through RetornaFiltroStringParaIn.
                    comm = comm + (@" AND VDV.DESPESA in (" + FENLEMEXUtils.RetornaFiltroStringParaIn(parametros.Receitas, ',') + ")");
                }
            }

            // Date limits are bound by name from parametros, so the same :ConDataDespesaIni can
            // appear in both the receipt and expense subqueries.
            if (parametros.ConDataDespesaIni != null)
            {
                comm = comm + ($@" and VDV.DTA_DESPESA_VEICULO >= :ConDataDespesaIni ");
            }
            if (parametros.ConDataDespesaFim != null)
            {
                comm = comm + ($@" and VDV.DTA_DESPESA_VEICULO <= :ConDataDespesaFim ");
            }

            // Closes the receipt sum with 0 when there are no rows, then opens the matching
            // expense sum for SINAL '-'.
            comm = comm + ($@"    AND VDE.SINAL = '+'),0) ValReceitas,
                      COALESCE((SELECT SUM(VDV.VAL_DESPESA_VEICULO)
                      FROM VEI_DESPESA_VEICULO VDV,
                      VEI_DESPESA VDE
                      WHERE VDV.EMPRESA = VEI.EMPRESA
                      AND VDV.VEICULO = VEI.VEICULO
                      AND VDV.EMPRESA = VDE.EMPRESA 
                      AND VDV.DESPESA = VDE.DESPESA ");

            // Mirrors the receipt filter: the Despesas list applies only when MostrarTodas is 'N'.
            if (!string.IsNullOrEmpty(parametros.Despesas))
            {
                if (parametros.MostrarTodas == 'N')
                {
                    comm = comm + (@" AND VDV.DESPESA in (" + FENLEMEXUtils.RetornaFiltroStringParaIn(parametros.Despesas, ',') + ")");
                }
            }

            // The same date window as for receipts, so both sums cover one period.
            if (parametros.ConDataDespesaIni != null)
            {
                comm = comm + ($@" AND VDV.DTA_DESPESA_VEICULO >= :ConDataDespesaIni ");
            }
            if (parametros.ConDataDespesaFim != null)
            {
                comm = comm + ($@" AND VDV.DTA_DESPESA_VEICULO <= :ConDataDespesaFim ");
            }

            // Origem and ClienteProposta take the highest proposal number and client among
            // proposals with an evaluation for this vehicle and revenda whose situation is not
            // '8'. The inner joins drop vehicles without a ficha, model, colour, family, revenda
            // parameter or revenda row; FMCE is a left join so a missing entry invoice leaves
            // ValBaseICMRetido null.
            comm = comm + ($@"    AND VDE.SINAL   = '-' ),0) ValDespesas,
                     cast((select max(VAP.PROPOSTA)
                             from VEI_PROPOSTA VP
                            inner join VEI_AVALIACAO_PROPOSTA VAP on (VP.EMPRESA  = VAP.EMPRESA
                                                                 and  VP.REVENDA  = VAP.REVENDA
                                                                 and  VP.PROPOSTA = VAP.PROPOSTA)
                            inner join VEI_AVALIACAO VA on (VAP.EMPRESA   = VA.EMPRESA
                                                       and  VAP.AVALIACAO = VA.AVALIACAO)
                            where VEI.EMPRESA        = VP.EMPRESA_VEICULO
                              and VEI.VEICULO        = VP.VEICULO
                              and VEI.REVENDA_ORIGEM = VP.REVENDA
                              and VP.SITUACAO <> '8') as numeric(7)) Origem,
                     cast((select max(CC.CLIENTE)
                             from VEI_PROPOSTA VP
                            inner join VEI_AVALIACAO_PROPOSTA VAP on (VP.EMPRESA  = VAP.EMPRESA
                                                                 and  VP.REVENDA  = VAP.REVENDA
                                                                 and  VP.PROPOSTA = VAP.PROPOSTA)
                            inner join CAC_CONTATO CC on (VP.EMPRESA = CC.EMPRESA
                                                     and  VP.REVENDA = CC.REVENDA
                                                     and  VP.CONTATO = CC.CONTATO)
                            inner join VEI_AVALIACAO VA on (VAP.EMPRESA   = VA.EMPRESA
                                                       and  VAP.AVALIACAO = VA.AVALIACAO)
                            where VEI.EMPRESA        = VP.EMPRESA_VEICULO
                              and VEI.VEICULO        = VP.VEICULO
                              and VEI.REVENDA_ORIGEM = VP.REVENDA
                              and VP.SITUACAO <> '8') as numeric(7)) ClienteProposta
              FROM VEI_VEICULO VEI
                    LEFT JOIN VEI_TIPO_COMERCIALIZACAO VTC 
                      ON VTC.TIPO_COMERCIALIZACAO = VEI.TIPO_COMERCIALIZACAO AND VTC.EMPRESA = VEI.EMPRESA
                   INNER JOIN OFI_FICHA_SEGUIMENTO FIC
                      ON (VEI.CHASSI = FIC.CHASSI)
                   INNER JOIN VEI_MODELO MOD
                      ON (VEI.EMPRESA = MOD.EMPRESA AND VEI.MODELO = MOD.MODELO)
                   INNER JOIN VEI_COR COR
                      ON (VEI.EMPRESA = COR.EMPRESA AND VEI.COR = COR.COR)
                   INNER JOIN VEI_FAMILIA FAM
                      ON (MOD.EMPRESA = FAM.EMPRESA AND MOD.FAMILIA = FAM.FAMILIA)
                   INNER JOIN VEI_PARAMETRO PAR
                      ON (VEI.EMPRESA = PAR.EMPRESA AND VEI.REVENDA_ORIGEM = PAR.REVENDA)
                   INNER JOIN GER_REVENDA REV
                      ON (VEI.EMPRESA = REV.EMPRESA AND VEI.REVENDA_ORIGEM = REV.REVENDA)
                   LEFT OUTER JOIN (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR,
                        VAL_BASE_ICM_RETIDO, VALDESCONTO                                                  
                from FAT_MOVIMENTO_CAPA) FMCE ON (VEI.EMPRESA_NFENTRADA        = FMCE.EMPRESA            
                                                and  VEI.REVENDA_NFENTRADA        = FMCE.REVENDA            
                                                and  VEI.NUMERO_NOTA_NFENTRADA    = FMCE.NUMERO_NOTA_FISCAL 
                                                and  VEI.SERIE_NOTA_NFENTRADA     = FMCE.SERIE_NOTA_FISCAL  
                                                and  VEI.TIPO_TRANSACAO_NFENTRADA = FMCE.TIPO_TRANSACAO     
                                                and  VEI.CONTADOR_NFENTRADA       = FMCE.CONTADOR)");
            // Must stay in step with every NFV reference: the department COALESCE, the department
            // filter and the sale value filters all depend on this join.
            if (parametros.ConOpcao == 1)
            {
                if ((parametros.ConValorVendaInicio > 0)
                    || (parametros.ConValorVendaFim > 0)
                    || (parametros.ValorVendaInicio > 0)
                    || (parametros.ValorVendaFim > 0)
                    || (parametros.ConsiderarDeptoVendas == 'S'))
                {
                    // Left join, so sold vehicles without an exit invoice row are kept with null
                    // NFV columns.
                    comm = comm + ($@" LEFT OUTER JOIN FAT_MOVIMENTO_CAPA NFV
                 ON (VEI.EMPRESA_NFSAIDA = NFV.EMPRESA AND
                     VEI.REVENDA_NFSAIDA = NFV.REVENDA AND
                     VEI.NUMERO_NOTA_NFSAIDA = NFV.NUMERO_NOTA_FISCAL AND
                     VEI.SERIE_NOTA_FISCAL_NFSAIDA = NFV.SERIE_NOTA_FISCAL AND
                     VEI.TIPO_TRANSACAO_NFSAIDA = NFV.TIPO_TRANSACAO AND
                     VEI.CONTADOR_NFSAIDA = NFV.CONTADOR)");
                }
            }

            // The WHERE keyword is written in every branch here, so all later filters can start
            // with AND.
            if (parametros.ConOpcao == 1)
            {                
                // Sales mode (ConOpcao 1) keeps only vehicles whose situation has location 'V' for
                // the vehicle's empresa.
                comm = comm + ($@" WHERE VEI.SITUACAO IN (SELECT SITUACAO FROM VEI_SITUACAO WHERE EMPRESA = VEI.EMPRESA AND LOCALIZACAO = 'V')");
            }
            else
            {
                // Stock mode: Disponibilidade 0 takes location 'E', 1 takes 'F', and any other
                // value takes both.
                switch (parametros.Disponibilidade)
                {
                    case 0:
                        comm = comm + ($@" WHERE VEI.SITUACAO IN (SELECT SITUACAO FROM VEI_SITUACAO WHERE EMPRESA = VEI.EMPRESA AND LOCALIZACAO = 'E')");
                        break;

                    case 1:
                        comm = comm + ($@" WHERE VEI.SITUACAO IN (SELECT SITUACAO FROM VEI_SITUACAO WHERE EMPRESA = VEI.EMPRESA AND LOCALIZACAO = 'F')");
                        break;
                    default:
                        comm = comm + ($@" WHERE VEI.SITUACAO IN (SELECT SITUACAO FROM VEI_SITUACAO WHERE EMPRESA = VEI.EMPRESA AND LOCALIZACAO in ('E','F'))");
                        break;
                }
            }
            // VendaDireta 'N' removes sale types 'F' and 'D' in sales mode; stock mode never
            // applies this filter.
            if (parametros.ConOpcao == 1)
            {
                if (parametros.VendaDireta == 'N')
                {
                    comm = comm + (@" AND VEI.TIPO_VENDA NOT IN ('F','D')");
                }
            }

            // The search text is bound as :ConteudoPesquisa; an EscolhaPesquisa other than 0, 1 or
            // 2 adds no condition even when text is given.
            if (!string.IsNullOrEmpty(parametros.ConteudoPesquisa))
            {
                switch (parametros.EscolhaPesquisa)
                {
                    case 0: //placa
                        comm = comm + (@" AND FIC.PLACA   = :ConteudoPesquisa ");
                        break;

                    case 1: //chassi
                        comm = comm + (@" AND FIC.CHASSI  = :ConteudoPesquisa ");
                        break;

                    case 2: //veiculo
                        comm = comm + (@" AND VEI.VEICULO = :ConteudoPesquisa ");
                        break;
                }
            }

            // Exposes every property of parametros as a named parameter, which is how :Empresa,
            // the date limits, value limits, :Combustivel and :Portas get bound.
            var dynamicParameters = FENLEMEXUtils.GetExpandibleObject(parametros);

            // Always true at this point because ConRevenda was defaulted above.
            if (!string.IsNullOrWhiteSpace(parametros.ConRevenda))
            {
                // Receives the original parametros; the returned Parameter object replaces
                // dynamicParameters and is passed on to each later clause builder so the bindings
                // accumulate.
                var sqlEmpresaRevendaResult = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(parametros.ConRevenda, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", parametros);

                comm = comm + ($@" AND ( {sqlEmpresaRevendaResult.Command} )");
                dynamicParameters = sqlEmpresaRevendaResult.Parameter;
            }

            if (!string.IsNullOrWhiteSpace(parametros.ConModelo))
            {
                // ConModelo pairs use ':' between empresa and model, turned into the dotted form
                // before building the clause.
                var result = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(parametros.ConModelo.Replace(":", "."), "VEI.EMPRESA",
                    "VEI.MODELO", dynamicParameters);

                // "##" in the generated command is turned into a comma.
                comm = comm + ($@" AND ({result.Command.Replace("##", ",")})");
                dynamicParameters = result.Parameter;
            }

            if (!string.IsNullOrWhiteSpace(parametros.ConFamilia))
            {
                var result = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(parametros.ConFamilia.Replace(":", "."), "MOD.EMPRESA",
                    "MOD.FAMILIA", dynamicParameters);

                comm = comm + ($@" AND ({result.Command})");
                dynamicParameters = result.Parameter;
            }

            if (!string.IsNullOrWhiteSpace(parametros.ConEdicao))
            {
                // Values may contain ',' or '.', which the pair syntax uses as separators, so they
                // are swapped for "!!" and "$$" first, then ':' becomes the pair dot and '#' the
                // list comma. Example: "M1:1.6#M2:2.0" becomes "M1.1$$6,M2.2$$0", giving pairs
                // (M1, 1$$6) and (M2, 2$$0).
                var conEdicao = parametros.ConEdicao.Replace(",", "!!").Replace(".", "$$").Replace(":", ".").Replace("#", ",");
                var result = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(conEdicao, "FIC.MODELO", "FIC.EDICAO", dynamicParameters);

                // Restores the swapped characters inside the generated command, so the example's
                // editions read 1.6 and 2.0 again.
                comm = comm + ($@" AND ({result.Command.Replace("!!", ",").Replace("$$", ".")})");
                dynamicParameters = result.Parameter;
            }

            if (!string.IsNullOrEmpty(parametros.ConOpcionais))
            {
                // Same escaping as for editions, applied to model/optional pairs on the OFO alias.
                var resultadoCommand = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(parametros.ConOpcionais.Replace(",", "!!").Replace(".", "$$").Replace(":", ".").Replace("#", ","), "OFO.MODELO", "OFO.OPCIONAL", dynamicParameters);
                var command = resultadoCommand.Command.Replace("!!", ",").Replace("$$", ".");

                // EXISTS keeps a vehicle when its ficha has at least one of the chosen
                // model/optional pairs, without duplicating rows.
                comm = comm + ($@" AND EXISTS (SELECT CHASSI FROM OFI_FICHA_OPCIONAL OFO WHERE OFO.EMPRESA = FIC.EMPRESA AND OFO.CHASSI = FIC.CHASSI AND ({command}))");
                dynamicParameters = resultadoCommand.Parameter;
            }

            if (!string.IsNullOrEmpty(parametros.Marca))
            {
                // Brand, colour, department and situation lists are placed directly into IN lists
                // by RetornaFiltroStringParaIn.
                comm = comm + (@" AND FAM.MARCA IN (" + FENLEMEXUtils.RetornaFiltroStringParaIn(parametros.Marca, ',') + ")");
            }

            if (!string.IsNullOrEmpty(parametros.Cor))
            {
                comm = comm + (@" AND COR.COR IN (" + FENLEMEXUtils.RetornaFiltroStringParaIn(parametros.Cor, ',') + ")");
            }

            if (!string.IsNullOrEmpty(parametros.Departamento))
            {
                // The department filter uses the same expression as the Departamento column, so
                // the filter and the displayed value agree.
                if (parametros.ConOpcao == 1)
                {
                    if (parametros.ConsiderarDeptoVendas == 'S')
                    {
                        comm = comm + (@" AND COALESCE(NFV.DEPARTAMENTO,VEI.DEPARTAMENTO) IN (" + FENLEMEXUtils.RetornaFiltroStringParaIn(parametros.Departamento, ',') + ")");
                    }
                    else
                    {
                        comm = comm + (@" AND VEI.DEPARTAMENTO IN (" + FENLEMEXUtils.RetornaFiltroStringParaIn(parametros.Departamento, ',') + ")");
                    }
                }
                else
                {
                    comm = comm + (@" AND VEI.DEPARTAMENTO IN (" + FENLEMEXUtils.RetornaFiltroStringParaIn(parametros.Departamento, ',') + ")");
                }
            }

            if (!string.IsNullOrEmpty(parametros.Situacao))
            {
                comm = comm + (@" AND VEI.SITUACAO IN (" + FENLEMEXUtils.RetornaFiltroStringParaIn(parametros.Situacao, ',') + ")");
            }

            // The seller filter applies only in sales mode and matches exit invoice sellers whose
            // TIPO_VENDEDOR is 'N' or null.
            if (parametros.ConOpcao == 1)
            {
                if (!string.IsNullOrEmpty(parametros.Vendedor))
                {
                    comm = comm + ($@" AND ");

                    // The composite key string is split into V1.EMPRESA, V1.REVENDA and
                    // V1.VENDEDOR parts, with "." between parts and "," between keys, as passed to
                    // SQLChaveCompostaCNPUtilsV2.
                    comm = comm + (@" EXISTS (SELECT V1.VENDEDOR FROM FAT_NOTAS_VENDEDOR N1, FAT_VENDEDOR V1
                          WHERE N1.EMPRESA = V1.EMPRESA
                          AND N1.REVENDA = V1.REVENDA
                          AND N1.VENDEDOR = V1.VENDEDOR
                          AND N1.EMPRESA = VEI.EMPRESA_NFSAIDA
                          AND N1.REVENDA = VEI.REVENDA_NFSAIDA
                          AND N1.NUMERO_NOTA_FISCAL = VEI.NUMERO_NOTA_NFSAIDA
                          AND N1.SERIE_NOTA_FISCAL = VEI.SERIE_NOTA_FISCAL_NFSAIDA
                          AND N1.TIPO_TRANSACAO = VEI.TIPO_TRANSACAO_NFSAIDA
                          AND N1.CONTADOR = VEI.CONTADOR_NFSAIDA
                          AND ((N1.TIPO_VENDEDOR = 'N') OR (N1.TIPO_VENDEDOR IS NULL)) 
                          AND " + funcoesGerais.SQLChaveCompostaCNPUtilsV2(parametros.Vendedor, "V1.EMPRESA;V1.REVENDA;V1.VENDEDOR", ".", ",", "") + ")");
                }
            }

            // 0 keeps new vehicles ('N'), 1 keeps used ones ('U'), any other value keeps both.
            switch (parametros.NovoUsado)
            {
                case 0:
                    comm = comm + (" AND VEI.NOVO_USADO = 'N'");
                    break;

                case 1:
                    comm = comm + (" AND VEI.NOVO_USADO = 'U'");
                    break;
            }

            // EstoqueCompraEntrada 0 filters purchase dates on DTA_COMPRA_FABRICA, anything else
            // on DTA_ENTRADA; the trailing space keeps the column apart from the operator.
            if (parametros.EstoqueCompraEntrada == 0)
            {
                condicao = "DTA_COMPRA_FABRICA ";
            }
            else
            {
                condicao = "DTA_ENTRADA ";
            }

            // Purchase date and purchase value limits apply only in stock mode; sale date and sale
            // value limits only in sales mode.
            if (parametros.ConOpcao == 0)
            {
                if (parametros.ConDataCompraInicio != null)
                {
                    comm = comm + (@" AND VEI." + condicao + @" >= :ConDataCompraInicio ");
                }
            }
            if (parametros.ConOpcao == 0)
            {
                if (parametros.ConDataCompraFim != null)
                {
                    comm = comm + (@" AND VEI." + condicao + @" <= :ConDataCompraFim ");
                }
            }

            if (parametros.ConOpcao == 1)
            {
                if (parametros.ConDataVendaInicio != null)
                {
                    comm = comm + (@" AND VEI.DTA_VENDA >= :ConDataVendaInicio ");
                }
            }
            if (parametros.ConOpcao == 1)
            {
                if (parametros.ConDataVendaFim != null)
                {
                    comm = comm + (@" AND VEI.DTA_VENDA <= :ConDataVendaFim ");
                }
            }

            if (parametros.ConOpcao == 0)
            {
                // A zero or negative limit means "no limit", so a value range cannot start at
                // zero.
                if (parametros.ValorCompraInicio > 0)
                {
                    comm = comm + (@" AND VEI.VAL_COMPRA >= :ValorCompraInicio ");
                }
            }
            if (parametros.ConOpcao == 0)
            {
                if (parametros.ValorCompraFim > 0)
                {
                    comm = comm + (@" AND VEI.VAL_COMPRA <= :ValorCompraFim ");
                }
            }

            if (parametros.ConOpcao == 1)
            {
                if (parametros.ValorVendaInicio > 0)
                {
                    // A vehicle passes when either the exit invoice total or the vehicle's present
                    // sale value meets the limit; NFV is joined here because ValorVendaInicio
                    // above zero triggers that join.
                    comm = comm + (@" AND (NFV.TOT_NOTA_FISCAL >= :ValorVendaInicio OR VEI.VAL_PRESENTE_VENDA >= :ValorVendaInicio )");
                }
            }
            if (parametros.ConOpcao == 1)
            {
                if (parametros.ValorVendaFim > 0)
                {
                    comm = comm + (@" AND (NFV.TOT_NOTA_FISCAL <= :ValorVendaFim OR VEI.VAL_PRESENTE_VENDA <= :ValorVendaFim )");
                }
            }

            if (!string.IsNullOrEmpty(parametros.Combustivel))
            {
                comm = comm + (@" AND FIC.COMBUSTIVEL = :Combustivel ");
            }

            if (!string.IsNullOrEmpty(parametros.Portas))
            {
                comm = comm + (@" AND FIC.PORTAS = :Portas ");
            }

            // Rows come ordered by empresa and origin revenda.
            comm = comm + (@" order by VEI.EMPRESA, VEI.REVENDA_ORIGEM ");

            // dynamicParameters holds the bindings from parametros plus whatever the clause
            // builders added.
            List<ConsultaAnaliseEstoqueResult> listaVeiculos = DbContext.ObterLista<ConsultaAnaliseEstoqueResult>(comm, dynamicParameters);

            // Loads the per-vehicle details (sale date, model, invoice keys, etc.) and the
            // stock-time bucket and grid colour before the value rules below run.
            listaVeiculos = RetornaInformacoesAdicionais(listaVeiculos, parametros.Empresa, parametros.Revenda);

            foreach (var veiculo in listaVeiculos)
            {
                parametroModulo.BuscaParametrosEstoque(parametros.Empresa, parametros.Revenda, FENLEMEXMarcas.VerificaMarca(marca, "RENA"));
                new NisParametroModulo().UtilizaDrabetixDi(parametros.Empresa, veiculo.RevendaOrigem);

                // Sale types 'D' and 'F' have their values handled separately: with ConsideraValor
                // 'S' their cost is taken from the purchase value, otherwise all money fields are
                // cleared.
                if (veiculo.TipoVenda == "D" || veiculo.TipoVenda == "F")
                {
                    if (parametros.ConsideraValor == 'S')
                    {
                        // Example: ValorPresenteVenda 80000 and OutrasDespesas 1500 give
                        // ValorRealVenda 81500. OutrasDespesas is the historic sum of active
                        // formula lines flagged as other expenses.
                        veiculo.ValorRealVenda = veiculo.ValorPresenteVenda + veiculo.OutrasDespesas;

                        // In sales mode the sale value shown is the present sale value.
                        if (parametros.ConOpcao == 1)
                        {
                            veiculo.ValorVenda = veiculo.ValorPresenteVenda;
                        }

                        // Cost, historic and present cost all equal the purchase value for these
                        // sale types, so the later profit is sale value minus purchase value.
                        veiculo.ValorCustoContabil = veiculo.ValorCompra;
                        veiculo.ValorHistrorico = veiculo.ValorCompra;
                        veiculo.ValorPresente = veiculo.ValorCompra;
                    }
                    else
                    {
                        // Clearing ValorVenda makes the profit step below skip these vehicles.
                        veiculo.ValDespesas = 0.000M;
                        veiculo.OutrasDespesas = 0.000M;
                        veiculo.ValorRealVenda = 0.000M;
                        veiculo.ValReceitas = 0.000M;
                        veiculo.ValorVenda = 0.000M;
                        veiculo.ValorCustoContabil = 0.000M;
                        veiculo.ValorHistrorico = 0.000M;
                        veiculo.ValorPresenteVenda = 0.000M;
                    }
                }

                else
                {
                    // Other sale types keep the cost values from the query and only derive the
                    // real sale value.
                    veiculo.ValorRealVenda = veiculo.ValorPresenteVenda + veiculo.OutrasDespesas;

                    if (parametros.ConOpcao == 1)
                    {
                        veiculo.ValorVenda = veiculo.ValorPresenteVenda;
                    }
                }
            }
            // SitVeic is 'S' when the highest-value payable title of the entry invoice has status
            // 'PT'. 0 keeps only those, 1 keeps only 'N', and any other value keeps every row,
            // including those with null SitVeic.
            switch (parametros.SituacaoVeiculo)
            {
                case 0:
                    listaVeiculos = listaVeiculos.Where(v => v.SitVeic == "S").ToList();
                    break;

                case 1:
                    listaVeiculos = listaVeiculos.Where(v => v.SitVeic == "N").ToList();
                    break;
            }
            // Recomputes sale and stock-day values for the filtered list; the flags pass whether
            // values are considered and whether stock mode is active.
            listaVeiculos = veiVeiculoModulo.CalculaVendaDiasEstoque(listaVeiculos, DateTime.Now.Date, parametros.ConsideraValor == 'S', parametros.ConOpcao == 0, parametros.Empresa, parametros.Revenda);
            foreach (var veiculo in listaVeiculos)
            {
                // Disponivel is 'S' only when the row is reserved, negotiated and has a returned
                // exit invoice at the same time, as these flags come from the query; any other
                // combination gives 'N'.
                if (veiculo.Reservado == 'S' && veiculo.Negociado == 'S' && veiculo.Devolucoes == 'S')
                {
                    veiculo.Disponivel = 'S';
                }
                else
                {
                    veiculo.Disponivel = 'N';
                }

                // Difference between the retained ICMS base on the entry invoice and the exit
                // invoice total minus discount.
                veiculo.DifTotalBase = veiculo.ValBaseICMRetido - veiculo.ValorVendaNotaSaida;
                // Example: base 50000 and sale 45000 give a difference of 5000 and a credit of
                // 600.00, i.e. 12 percent rounded to two decimals. A negative difference gives a
                // negative credit.
                veiculo.CreditoICMSSt = Math.Round((veiculo.DifTotalBase * 12) / 100, 2);

                // The bonus is computed only on request, with a fresh VeiculoCompartilhadoModulo
                // per vehicle.
                if (parametros.ListarValoresBonus == 'S')
                {
                    veiculo.Bonus = (new VeiculoCompartilhadoModulo()).BuscaValorBonus(veiculo.Veiculo, veiculo.Chassi, veiculo.Modelo, veiculo.Edicao, veiculo.Pacote,
                    veiculo.DtaFatFabrica, DateTime.Now.Date, veiculo.Empresa, veiculo.AnoFabricacao, veiculo.AnoModelo, veiculo.Portas, "");
                }

                // With titles listed, no open due date and status "PT", the due-date column shows
                // "PAGO".
                if (parametros.ListarDadosTitulos == 'S' && veiculo.DtaVencimento == null && veiculo.Status == "PT")
                {
                    veiculo.DtaVencimento = "PAGO";
                }

                // Profit is computed only for a positive sale value, which also keeps the
                // percentage below from dividing by zero.
                if (veiculo.ValorVenda > 0)
                {
                    // Example: sale 100000 and present cost 92000 give profit 8000.
                    veiculo.Lucro = veiculo.ValorVenda - veiculo.ValorPresente;

                    // Continuing the example, 8000 / 100000 * 100 gives PLucro 8.00.
                    if (veiculo.Lucro != null)
                    {
                        veiculo.PLucro = Math.Round(veiculo.Lucro.Value / veiculo.ValorVenda.Value * 100, 2);
                    }
                }

                // Overwrites the SQL value: no stock entry date gives 0; otherwise days from entry
                // to now, or to the sale date once sold.
                if (veiculo.DtaEntradaEstoque == null)
                {
                    veiculo.DiasDiferenca = 0;
                }
                else
                {
                    if (veiculo.DtaVenda == null)
                    {
                        veiculo.DiasDiferenca = (int)(veiculo.DtaEntradaEstoque ?? DateTime.Now).DaysBetween(DateTime.Now);
                    }
                    else
                    {
                        veiculo.DiasDiferenca = (int)(veiculo.DtaEntradaEstoque ?? DateTime.Now).DaysBetween((veiculo.DtaVenda ?? DateTime.Now));
                    }
                }
                // Both prices must be positive. Example: table 100000 and dealer price 95000 give
                // (5000 / 100000) * 100 = 5, stored as "5.0000" with four decimals in the current
                // culture's number format.
                if (veiculo.PrecoTabela > 0)
                {
                    if (veiculo.PrecoConcessionaria > 0)
                    {
                        veiculo.PercTabela = (((veiculo.PrecoTabela - veiculo.PrecoConcessionaria) / veiculo.PrecoTabela) * precoTabelaPreco).Value.ToString("F4");
                    }
                }
            }

            // The list is returned already filtered by SitVeic and with every derived field
            // filled.
            return listaVeiculos;
        }

        /// <summary>
        ///     Calcula o Valor de Lucro total dos Veículos
        /// </summary>
        /// <param name="listaVeiculos">Lista dos Veículos consultados</param>
        /// <returns></returns>
        public decimal? CalculaLucroVeiculos(List<ConsultaAnaliseEstoqueResult> listaVeiculos, char mediaSimples)
        {
            // All accumulators start at 0, so an empty list returns 0 in both modes.
            decimal? valorVendaTotal = 0, lucroTotal = 0, media = 0, percentualProd = 0;

            foreach (var veiculo in listaVeiculos)
            {
                if ((veiculo.Lucro == null) || (veiculo.PLucro == null) || (veiculo.ValorVenda == null))
                {
                    veiculo.Lucro = 0;
                    veiculo.PLucro = 0;
                    veiculo.ValorVenda = 0;
                }

                // With mediaSimples 'S' the result is the plain average of the per-vehicle
                // percentages; otherwise it is total profit over total sales.
                if (mediaSimples == 'S')
                {
                    media += veiculo.PLucro;
                }
                lucroTotal += veiculo.Lucro;
                valorVendaTotal += veiculo.ValorVenda;
            }

            if (mediaSimples == 'S')
            {
                // Example: PLucro 10 and 20 give 15.00. An empty list is guarded by the count
                // check.
                percentualProd = listaVeiculos.Count == 0 ? 0 : Math.Round((media / listaVeiculos.Count).Value, 2);
            }
            else
            {
                // Example: profits 1000 and 4000 on sales 10000 and 20000 give 5000 / 30000 * 100
                // = 16.67. A total of 0 returns 0 instead of dividing.
                percentualProd = valorVendaTotal == 0 ? 0 : Math.Round((lucroTotal / valorVendaTotal) * 100 ?? 0, 2);
            }

            return percentualProd;
        }

        /// <summary>
        ///     Retorna Informações Adicionais da consulta do Veículo selecionado
        /// </summary>
        /// <param name="listaVeiculos">Lista de Veículos a busca informações adicionais</param>
        /// <param name="empresa">Código da Empresa</param>
        /// <param name="revenda">Código da Revenda</param>
        /// <returns></returns>
        public List<ConsultaAnaliseEstoqueResult> RetornaInformacoesAdicionais(List<ConsultaAnaliseEstoqueResult> listaVeiculos, int empresa, int revenda)
        {
            // Labels for stock-age buckets used by the DiasEstoque thresholds below: under 16,
            // under 31, under 61, under 91, and the rest.
            string[] arTempoEstoque = { "0 a 15 dias", "16 a 30 dias", "31 a 60 dias", "61 a 90 dias", "> 90 dias", "0" };

            var parametroModulo = new VeiParametroModulo();
            var marca = GerMarcaModulo.ObterMarca(empresa, revenda);

            // Called once for the requested empresa and revenda, not once per vehicle.
            parametroModulo.BuscaParametrosEstoque(empresa, revenda, FENLEMEXMarcas.VerificaMarca(marca, "RENA"));

            // Runs one extra query per vehicle, so the cost grows with the number of rows returned
            // by the main query.
            foreach (var veiculo in listaVeiculos)
            {
                // m.* brings every model column; they map onto ConsultaAnaliseEstoqueResult by
                // name, and the computed PRECO_PUBLICO adds the paint surcharge for 'M', 'P' or
                // 'E' paint to the public price.
                var comm = @" SELECT 
                                V.DTA_VENDA AS DtaVenda,
                                V.DTA_FAT_FABRICA AS DtaFatFabrica,
                                V.DTA_INICIO_CORRECAO AS DtaInicioCorrecao,
                                V.DTA_FIM_CORRECAO AS DtaFimCorrecao,
                                V.DTA_RECOMPRA AS DtaRecompra,
                                V.TIPO_VENDA AS TipoVenda,
                                V.VAL_COMPRA AS ValCompra,
                                V.VEICULO AS Veiculo,
                                V.EMPRESA_NFENTRADA AS EmpresaNfentrada,
                                V.REVENDA_NFENTRADA AS RevendaNfentrada,
                                V.TIPO_TRANSACAO_NFENTRADA AS TipoTransacaoNfentrada,
                                V.NUMERO_NOTA_NFENTRADA AS NumeroNotaNfentrada,
                                V.SERIE_NOTA_NFENTRADA AS SerieNotaNfentrada,
                                V.CONTADOR_NFENTRADA AS ContadorNfentrada,
                                V.EMPRESA_NFSAIDA AS EmpresaNfsaida,
                                V.REVENDA_NFSAIDA AS RevendaNfsaida,
                                V.TIPO_TRANSACAO_NFSAIDA AS TipoTransacaoNfsaida,
                                V.NUMERO_NOTA_NFSAIDA AS NumeroNotaNfsaida,
                                V.SERIE_NOTA_FISCAL_NFSAIDA AS SerieNotaFiscalNfsaida,
                                V.CONTADOR_NFSAIDA AS ContadorNfsaida,
                                V.VAL_COMISSAO_CONCESSIONARIA AS ValComissaoConcessionaria,
                                V.FP_JUROS1 AS FpJuros1,
                                V.FP_DIAS1 AS FpDias1,
                                V.FP_JUROS2 AS FpJuros2,
                                V.FP_DIAS2 AS FpDias2,
                                V.FP_JUROS3 AS FpJuros3,
                                V.FP_DIAS3 AS FpDias3,
                                V.FP_JUROS4 AS FpJuros4,
                                V.FP_DIAS4 AS FpDias4,
                                V.FP_JUROS5 AS FpJuros5,
                                V.FP_DIAS5 AS FpDias5,
                                V.FORMULA AS Formula,
                                V.MODELO AS Modelo,
                                V.CHASSI AS Chassi,
                                V.NOTIFICACAO_CREDITO AS NotificacaoCredito,
                                V.NOVO_USADO AS NovoUsado,
                                V.PRECO_CONCESSIONARIA AS PrecoConcessionaria,
                                V.DTA_ENTRADA AS DtaEntrada,
                                V.PLANO_CAPITALIZACAO AS PlanoCapitalizacao,
                                V.PCT_PIS_IMPORTA AS PctPisImporta,
                                V.PCT_COFINS_IMPORTA AS PctCofinsImporta,
                                V.PCT_BASE_PIS AS PctBasePis,
                                V.VAL_HOLDBACK AS ValHoldback,
                                V.VAL_CONTRIBUICAO AS ValContribuicao,
                                V.VAL_FLOOR_PLAN AS ValFloorPlan,
                                V.VAL_BONUS AS ValBonus, 
                                V.FORMULA AS FormulaCusteio,
                                (SELECT DES_LOCALIZACAO FROM VEI_LOCALIZACAO WHERE LOCALIZACAO = V.LOCALIZACAO) AS Localizacao,
                          case f.tipo_pintura
                            when 'M' then
                             coalesce(m.preco_publico, 0) + coalesce(m.val_pintura_m, 0)
                            when 'P' then
                             coalesce(m.preco_publico, 0) + coalesce(m.val_pintura_p, 0)
                            when 'E' then
                             coalesce(m.preco_publico, 0) + coalesce(m.val_pintura_e, 0)
                            else
                             coalesce(m.preco_publico, 0)
                          end PRECO_PUBLICO,
                          m.*,
                          f.ANO_FABRICACAO as AnoFabricacao,
                          f.ANO_MODELO as AnoModelo,
                          f.PACOTE as Pacote,
                          f.PORTAS as Portas,
                          f.TIPO_PINTURA as TipoPintura,
                          f.EDICAO as EdicaoModelo
                     from VEI_VEICULO v, VEI_MODELO m, OFI_FICHA_SEGUIMENTO f
                    where v.EMPRESA = m.EMPRESA
                      and v.MODELO = m.MODELO
                      and v.CHASSI = f.CHASSI
                      and v.EMPRESA = :Empresa
                      and v.VEICULO = :Veiculo";
                // Empresa and Veiculo come from the row itself, so each vehicle is looked up in
                // its own empresa rather than the requested one.
                var param = new { veiculo.Empresa, veiculo.Veiculo };

                var query = DbContext.ObterLista<ConsultaAnaliseEstoqueResult>(comm, param);

                // A vehicle with no matching row keeps its query values and gets neither a bucket
                // nor a colour; with several rows the last one wins.
                foreach (var dados in query)
                {
                    // Overwrites the main query's values with this vehicle's direct row; fields
                    // not copied keep the values from the main query.
                    veiculo.DtaVenda = dados.DtaVenda;
                    veiculo.DtaFatFabrica = dados.DtaFatFabrica;
                    veiculo.DtaInicioCorrecao = dados.DtaInicioCorrecao;
                    veiculo.DtaFimCorrecao = dados.DtaFimCorrecao;
                    veiculo.DtaRecompra = dados.DtaRecompra;
                    veiculo.TipoVenda = dados.TipoVenda;
                    veiculo.ValCompra = dados.ValCompra;
                    veiculo.Veiculo = dados.Veiculo;
                    veiculo.EmpresaNfentrada = dados.EmpresaNfentrada;
                    veiculo.RevendaNfentrada = dados.RevendaNfentrada;
                    veiculo.TipoTransacaoNfentrada = dados.TipoTransacaoNfentrada;
                    veiculo.NumeroNotaNfentrada = dados.NumeroNotaNfentrada;
                    veiculo.SerieNotaNfentrada = dados.SerieNotaNfentrada;
                    veiculo.ContadorNfentrada = dados.ContadorNfentrada;
                    veiculo.EmpresaNfsaida = dados.EmpresaNfsaida;
                    veiculo.RevendaNfsaida = dados.RevendaNfsaida;
                    veiculo.TipoTransacaoNfsaida = dados.TipoTransacaoNfsaida;
                    veiculo.NumeroNotaNfsaida = dados.NumeroNotaNfsaida;
                    veiculo.SerieNotaFiscalNfsaida = dados.SerieNotaFiscalNfsaida;
                    veiculo.ContadorNfsaida = dados.ContadorNfsaida;
                    veiculo.ValComissaoConcessionaria = dados.ValComissaoConcessionaria;
                    veiculo.FpJuros1 = dados.FpJuros1;
                    veiculo.FpDias1 = dados.FpDias1;
                    veiculo.FpJuros2 = dados.FpJuros2;
                    veiculo.FpDias2 = dados.FpDias2;
                    veiculo.FpJuros3 = dados.FpJuros3;
                    veiculo.FpDias3 = dados.FpDias3;
                    veiculo.FpJuros4 = dados.FpJuros4;
                    veiculo.FpDias4 = dados.FpDias4;
                    veiculo.FpJuros5 = dados.FpJuros5;
                    veiculo.FpDias5 = dados.FpDias5;
                    veiculo.Formula = dados.Formula;
                    veiculo.Modelo = dados.Modelo;
                    veiculo.Chassi = dados.Chassi;
                    veiculo.NotificacaoCredito = dados.NotificacaoCredito;
                    veiculo.NovoUsado = dados.NovoUsado;
                    veiculo.PrecoConcessionaria = dados.PrecoConcessionaria;
                    veiculo.DtaEntrada = dados.DtaEntrada;
                    veiculo.PlanoCapitalizacao = dados.PlanoCapitalizacao;
                    veiculo.PctPisImporta = dados.PctPisImporta;
                    veiculo.PctCofinsImporta = dados.PctCofinsImporta;
                    veiculo.PctBasePis = dados.PctBasePis;
                    veiculo.ValHoldback = dados.ValHoldback;
                    veiculo.ValContribuicao = dados.ValContribuicao;
                    veiculo.ValFloorPlan = dados.ValFloorPlan;
                    veiculo.ValBonus = dados.ValBonus;
                    veiculo.FormulaCusteio = dados.FormulaCusteio;
                    veiculo.Localizacao = dados.Localizacao;
                    veiculo.PrecoPublico = dados.PrecoPublico;
                    veiculo.AnoFabricacao = dados.AnoFabricacao;
                    veiculo.AnoModelo = dados.AnoModelo;
                    veiculo.Pacote = dados.Pacote;
                    veiculo.Portas = dados.Portas;
                    veiculo.TipoPintura = dados.TipoPintura;
                    veiculo.EdicaoModelo = dados.EdicaoModelo;

                    // Example: DiasEstoque 45 fails the < 16 and < 31 tests and lands in "31 a 60
                    // dias"; 91 and above land in "> 90 dias".
                    if (veiculo.DiasEstoque < 16)
                    {
                        veiculo.TempoEstoque = arTempoEstoque[0];
                    }
                    else if (veiculo.DiasEstoque < 31)
                    {
                        veiculo.TempoEstoque = arTempoEstoque[1];
                    }
                    else if (veiculo.DiasEstoque < 61)
                    {
                        veiculo.TempoEstoque = arTempoEstoque[2];
                    }
                    else if (veiculo.DiasEstoque < 91)
                    {
                        veiculo.TempoEstoque = arTempoEstoque[3];
                    }
                    else
                    {
                        veiculo.TempoEstoque = arTempoEstoque[4];
                    }
                    // The colour comes from DiasEstoque measured against the family's start and
                    // end days for each colour band, which the main query supplies; a list built
                    // without those columns gets a colour from empty thresholds.
                    veiculo.CorGrid = consultaVeiculosModulo.ObterCorDiasEstoque(veiculo.TempoEstoqueDiferenca, veiculo.DiasEstoque, veiculo.QtdDiasInicioPreto, veiculo.QtdDiasFimPreto, veiculo.QtdDiasInicioCinza, veiculo.QtdDiasFimCinza, veiculo.QtdDiasInicioVerde, veiculo.QtdDiasFimVerde, veiculo.QtdDiasInicioAzul, veiculo.QtdDiasFimAzul, veiculo.QtdDiasInicioVermelho, veiculo.QtdDiasFimVermelho);
                }
            }

            return listaVeiculos;
        }

        /// <summary>
        /// Builds the visibility flags for the analysis screen from menu and function permissions.
        /// Flags are only ever set to true here, so anything not granted keeps the object's initial
        /// value, except the attendance menu, which is always assigned.
        /// </summary>
        public ObterInputsInvisiveisAnaliseEstoqueVendas ObterInputsInvisiveis(ParametrosConsultaAnaliseEstoque parametros)
        {
            var obterInputsInvisiveisAnaliseEstoqueVendas = new ObterInputsInvisiveisAnaliseEstoqueVendas();

            // In sales mode the attendance menu is hidden regardless of permission.
            if (parametros.ConOpcao == 1)
            {
                obterInputsInvisiveisAnaliseEstoqueVendas.MenuAtendimentoVisivel = false;
            }
            else
            {
                // Menu permissions are checked for the user within the requested empresa and
                // revenda; function permissions below depend on the user only.
                obterInputsInvisiveisAnaliseEstoqueVendas.MenuAtendimentoVisivel = funcoesGerais.PermissaoMenu(91100, parametros.Empresa, parametros.Revenda, parametros.Usuario);
            }

            obterInputsInvisiveisAnaliseEstoqueVendas.MenuFichaAvaliacaoVisivel = funcoesGerais.PermissaoMenu(91360, parametros.Empresa, parametros.Revenda, parametros.Usuario);

            // Function 284 reveals both the empresa/revenda and the brand selectors.
            if (funcoesGerais.PermissaoFuncao(parametros.Usuario, 284))
            {
                obterInputsInvisiveisAnaliseEstoqueVendas.SelRegistroEmpresaRevendaVisivel = true;
                obterInputsInvisiveisAnaliseEstoqueVendas.SelRegistroMarcaVisivel = true;
            }

            // Function 119 reveals both dealer price editing options.
            if (funcoesGerais.PermissaoFuncao(parametros.Usuario, 119))
            {
                obterInputsInvisiveisAnaliseEstoqueVendas.AlterarPrecoConcessionariaVisivel = true;
                obterInputsInvisiveisAnaliseEstoqueVendas.AlterarPrecoConcessionariaConsultaDeCustoVisivel = true;
            }

            if (funcoesGerais.PermissaoFuncao(parametros.Usuario, 573))
            {
                obterInputsInvisiveisAnaliseEstoqueVendas.ExibePrecoMinimoComercializacao = true;
            }

            if (funcoesGerais.PermissaoFuncao(parametros.Usuario, 68))
            {
                obterInputsInvisiveisAnaliseEstoqueVendas.AlterarSituacaoVeiculoVisivel = true;
            }

            if (funcoesGerais.PermissaoFuncao(parametros.Usuario, 228))
            {
                obterInputsInvisiveisAnaliseEstoqueVendas.MenuAgendamentoVisivel = true;
            }

            if (funcoesGerais.PermissaoFuncao(parametros.Usuario, 476))
            {
                obterInputsInvisiveisAnaliseEstoqueVendas.AlterarCarClickVisivel = true;
            }

            // Function 449 allows the bonus filter; the bonus column shows only when that
            // permission is held and ListarValoresBonus is 'S', the same flag that makes the main
            // query compute Bonus.
            if (funcoesGerais.PermissaoFuncao(parametros.Usuario, 449))
            {
                obterInputsInvisiveisAnaliseEstoqueVendas.FiltroListarValoresBonus = true;

                if (parametros.ListarValoresBonus == 'S')
                {
                    obterInputsInvisiveisAnaliseEstoqueVendas.ExibeBonusTabela = true;
                }
            }

            // Returned to the screen together with the query results.
            return obterInputsInvisiveisAnaliseEstoqueVendas;
        }
    }
}
