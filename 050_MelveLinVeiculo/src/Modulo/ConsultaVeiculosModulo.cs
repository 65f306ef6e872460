/*
 * Serves the vehicle consultation screens. It runs the intermediate stock search and fills
 * computed columns for each row, counts negotiated and reserved vehicles per salesperson from
 * hand-built UNION queries, reserves vehicles and edits reservation notes, and composes SQL for
 * the service-screen and proposal lookups. Most work is delegated to other modules and to the
 * DbContext inherited from BaseModulo. Oracle or SQL Server syntax is chosen either from the
 * bancoDeDados field set in the constructor or from Conexao.BancoDados() on each call. Proposal
 * searches first cancel expired reservations in one transaction, and when the LOC product is
 * enabled they also send messages to users whose reservations expired.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using MelveLin.DTO.Models.Fabrica;
using System.Data;
using System.Reflection.Metadata;
using MelveLin.DTO.Models;
using QRCoder;
using System.Diagnostics;
using iTextSharp.text.pdf;
using System.Security.Cryptography.X509Certificates;
using System.Data.Common;
using Microsoft.AspNetCore.Http;
using System.Security.AccessControl;
using MelveLin.DTO.Interfaces.Veiculos;
using System.Security.Policy;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Fabrica.GM;
using Newtonsoft.Json;
using RestSharp;
using Microsoft.IdentityModel.Tokens;
using MelveLin.Contabilidade;
using System.IO.Pipes;

using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Extensions;
using MelveLin.Financeiro.Compartilhado;
using System.Security.Cryptography;
using System.Net.Http;
using System.Text.Json;
using System.Net.Http.Headers;
using MelveLin.Seguranca.Modulo;
using static System.Net.Mime.MediaTypeNames;
using System.Xml.Linq;
using MelveLin.DTO.Interfaces.CRM;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Takes DbContext and Conexao from BaseModulo. The constructor reads the database kind once,
    /// so bancoDeDados reflects the DbContext as it was when the instance was built.
    /// </summary>
    public class ConsultaVeiculosModulo : BaseModulo
    {

        /// <summary>
        /// Holds "SQLSERVER" or "ORACLE". Only the date literals that CNPUtils.DataPSql builds for
        /// the service-screen queries read it. The reservation queries instead ask
        /// Conexao.BancoDados() on every call.
        /// </summary>
        string bancoDeDados;

        public ConsultaVeiculosModulo()
        {
            // Any database that DbContext.IsSqlServer() does not report as SQL Server is treated
            // as Oracle.
            bancoDeDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
        }

        /// <summary>
        /// Each flag is looked up separately through FuncoesGerais.PermissaoFuncao: Funcao53 holds
        /// the result for code 53 and Funcao86 the result for code 86, both for the given user.
        /// </summary>
        public FuncoesNegociacoesModel FuncoesNegociacoes(int usuario)
        {
            FuncoesGerais geral = new FuncoesGerais();
            FuncoesNegociacoesModel funcoes = new FuncoesNegociacoesModel()
            {
                Funcao53 = geral.PermissaoFuncao(usuario, 53),
                Funcao86 = geral.PermissaoFuncao(usuario, 86),
            };
            return funcoes;
        }

        /// <summary>
        /// Normalizes the filter, runs VeiculoCompartilhadoModulo.BuscaEstoqueIntermediario,
        /// optionally narrows the result by brand name, then fills the computed columns of every
        /// row. The filter object is changed in place (ListarPedido, the sale dates, Marca), so a
        /// caller that reuses pFiltro sees those changes. Any failure, including the
        /// missing-revenda check, is rethrown as a plain Exception with the inner message appended,
        /// so the original exception type is not kept.
        /// </summary>
        public List<ResultadoBuscaEstoqueIntermediario> ConsultarEstoque(ConsultaVeiculosModel pFiltro)
        {
            // DAO holds the factor 100 that turns the PercTabela ratio into a percentage.
            int DAO = 100;
            try
            {
                bool atualizaEstMedio = false;
                bool veiculosComPropostaSemChassiConfirmado = false;

                // Loading the revenda doubles as an existence check: a null Marca is taken to mean
                // the empresa/revenda pair is not in the database, and the search stops there.
                GerRevendaModulo modRevenda = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);

                if (modRevenda.Marca == null)
                    throw new Exception($"Revenda {pFiltro.Empresa}.{pFiltro.Revenda} não existe na base de dados.");

                // For brands that pass the "TOYO|LX" check, the order listing is forced off and
                // both the average-stock update and the proposals-without-confirmed-chassi flag
                // are forced on, whatever the caller asked. For any other brand,
                // NaoPossuiListarPedido only ever turns ListarPedido on and never off.
                if (CNPMarcas.VerificaMarca(modRevenda.Marca, "TOYO|LX"))
                {
                    pFiltro.ListarPedido = false;
                    atualizaEstMedio = true;
                    veiculosComPropostaSemChassiConfirmado = true;
                }
                else if (pFiltro.NaoPossuiListarPedido)
                {
                    pFiltro.ListarPedido = true;
                }

                // Supplies the revenda parameters UTILIZA_PRECO_EDICAO and UTILIZA_PRECO_PACOTE
                // read while building the search arguments.
                VeiParametroModulo mParametros = new VeiParametroModulo();

                // A missing start or end sale date defaults to the current moment, so both ends of
                // the sale window are always set before the search runs.
                if (pFiltro.DataInicioVenda == null)
                    pFiltro.DataInicioVenda = DateTime.Now;

                if (pFiltro.DataFimVenda == null)
                    pFiltro.DataFimVenda = DateTime.Now;


                // EmpresaRevenda falls back to "Empresa.Revenda" (for example "1.2") when the
                // caller gives no list. NovoUsadoTodos defaults to 2 and VeiculosSemProposta to
                // false. Each price flag is true only when its revenda parameter holds 'S'; a
                // missing parameter reads as '\0' and therefore as false.
                var parametros = new BuscaEstoqueIntermediario
                {
                    DataRef = DateTime.Now, 
                    DataInicioVenda = pFiltro.DataInicioVenda,
                    DataFimVenda = pFiltro.DataFimVenda,
                    Chassi = pFiltro.Chassi,
                    CodigoVeiculo = pFiltro.CodigoVeiculo,
                    AnoModelo = pFiltro.AnoModelo,
                    EmpresaRevenda = !string.IsNullOrEmpty(pFiltro.EmpresaRevenda) ? pFiltro.EmpresaRevenda : $"{pFiltro.Empresa}.{pFiltro.Revenda}",
                    Familia = pFiltro.Familia,
                    TransDevolucaoVenda = pFiltro.TransDevolucaoVenda,
                    Pacotes = pFiltro.Pacotes,
                    Departamento = pFiltro.Departamento,
                    Situacao = pFiltro.Situacao,
                    RevendaVendas = pFiltro.RevendaVendas,
                    Modelo = pFiltro.Modelo,
                    NovoUsadoTodos = pFiltro.NovoUsadoTodos.GetValueOrDefault(2),
                    ConsiderarRevenda = pFiltro.ConsiderarRevenda,
                    ListarVenda = pFiltro.ListarVenda,
                    ListarBonus = pFiltro.ListarBonus,
                    UsaPrecoEdicao = mParametros.ObterParametro<char?>(pFiltro.Empresa, pFiltro.Revenda, "UTILIZA_PRECO_EDICAO").GetValueOrDefault() == 'S',
                    UsaPrecoPacote = mParametros.ObterParametro<char?>(pFiltro.Empresa, pFiltro.Revenda, "UTILIZA_PRECO_PACOTE").GetValueOrDefault() == 'S',
                    AtualizaEstMedio = atualizaEstMedio,
                    ListarPedido = pFiltro.ListarPedido,
                    CalcEstoque = pFiltro.CalcEstoque,
                    ICarros = false,
                    VeiculosSemProposta = pFiltro.VeiculosSemProposta.GetValueOrDefault(false),
                    CorExterna = pFiltro.CorExterna,
                    CorInterna = pFiltro.CorInterna,
                    VeiculosComPropostaSemChassiConfirmado = veiculosComPropostaSemChassiConfirmado,
                    FiltrarDevolucoes = pFiltro.FiltrarDevolucoes,
                    FiltrarVendaDir = pFiltro.FiltrarVendaDir,
                    FiltrarVendido = pFiltro.FiltrarVendido
                };

                // All filtering except the brand-name filter happens inside this call, using the
                // parameters assembled above.
                List<ResultadoBuscaEstoqueIntermediario> resultado = new VeiculoCompartilhadoModulo().BuscaEstoqueIntermediario(parametros);

                // Marca is a comma-separated list of brand names that may be quoted: "'A','B'"
                // becomes "A,B" and then {"A","B"}. Only rows whose NomeMarca equals one of these
                // names exactly are kept.
                if (!string.IsNullOrEmpty(pFiltro.Marca))
                {
                    pFiltro.Marca = pFiltro.Marca.Replace("'", "");
                    string[] Marcas = pFiltro.Marca.Split(",");
                    var listaFiltrada = resultado.Where(v => Marcas.Contains(v.NomeMarca));
                    // listaFiltrada still enumerates the previous list captured in the query, so
                    // replacing resultado with a new empty list before AddRange copies the matches
                    // is safe.
                    resultado = new List<ResultadoBuscaEstoqueIntermediario>();
                    resultado.AddRange(listaFiltrada);
                }


                // Fills the computed columns of each row. The order matters: the sold check runs
                // after the availability check and can clear Disponivel again.
                foreach (ResultadoBuscaEstoqueIntermediario result in resultado)
                {
                    // Preenche a coluna disponível...
                    if (result.Reservado == 0 && result.Negociado == 0)
                        result.Disponivel = 1;
                    else
                        result.Disponivel = 0;

                    // Preenche a coluna vendido...
                    if (result.VCR == '4')
                    {
                        // A row with VCR '4' takes Venda from ValVenda, or 0 when it is null, and
                        // loses the availability set just above even if it is neither reserved nor
                        // negotiated. For any other VCR, Vendido is set to 0 instead.
                        result.Venda = result.ValVenda.GetValueOrDefault();
                        result.Disponivel = 0;
                    }
                    else
                        result.Vendido = 0;

                    // Cálcula valores referente à tabela...
                    if (result.PrecoTabela > 0 && result.PrecoConcessionaria > 0)
                    {
                        // Discount of the concessionária price from the table price, in percent.
                        // For example, table 50000 and concessionária 45000 give (50000 - 45000) /
                        // 50000 * 100 = 10. Requiring both prices to be positive avoids dividing
                        // by zero; otherwise PercTabela keeps whatever the search returned.
                        result.PercTabela = (result.PrecoTabela - result.PrecoConcessionaria) / result.PrecoTabela * DAO;
                    }

                    // Atribui quantidade de dias no estoque...
                    if (result.DtaEntradaEstoque == null)
                        result.DiasEstoqueFisico = 0;
                    else if (result.DtaVenda == null)
                        result.DiasEstoqueFisico = Math.Floor(result.DtaEntradaEstoque.Value.DaysBetween(DateTime.Now.Date));
                    else
                        result.DiasEstoqueFisico = Math.Floor(result.DtaVenda.Value.DaysBetween(result.DtaEntradaEstoque.Value));

                    // The colour depends on TempoEstoqueDif, EstMedio and the revenda's day
                    // ranges, not on the DiasEstoqueFisico just computed. DiasEstoqueFisico is 0
                    // without an entry date; otherwise it is the floored day count from entry to
                    // today for unsold vehicles, or between entry and sale date for sold ones.
                    result.CorGrid = this.ObterCorDiasEstoque(result.TempoEstoqueDif, result.EstMedio,
                        result.QtdDiasIniPreto, result.QtdDiasFimPreto, result.QtdDiasIniCinza,
                        result.QtdDiasFimCinza, result.QtdDiasIniVerde, result.QtdDiasFimVerde,
                        result.QtdDiasIniAzul, result.QtdDiasFimAzul, result.QtdDiasIniVermelho,
                        result.QtdDiasFimVermelho);
                }

                // The same brand check as at the start re-sorts these results by EstMedio, highest
                // first. Other brands keep the order the search returned.
                if (CNPMarcas.VerificaMarca(modRevenda.Marca, "TOYO|LX"))
                {
                    resultado = resultado.OrderByDescending(x => x.EstMedio).Select(x => x).ToList();
                }

                return resultado;
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao consultar estoque de veículos. " + e.Message);
            }
        }
        /// <summary>
        /// When TempoEstoqueDif is 'S', the revenda's own day ranges decide the colour, tested in
        /// the fixed order black, gray, green, blue, red, so the earlier colour wins where ranges
        /// overlap. A value outside every range, or a range with a null bound (any comparison with
        /// null is false), gives purple. For example, with black 0–15 and gray 16–30, a value of 20
        /// gives gray. Any other TempoEstoqueDif, including null, uses the fixed bands of
        /// CorDiasEstoque.
        /// </summary>
        public string ObterCorDiasEstoque(char? TempoEstoqueDif, double DiasDiferenca, int? QtdDiasIniPreto, int? QtdDiasFimPreto, int? QtdDiasIniCinza,
            int? QtdDiasFimCinza, int? QtdDiasIniVerde, int? QtdDiasFimVerde, int? QtdDiasIniAzul, int? QtdDiasFimAzul, int? QtdDiasIniVermelho, int? QtdDiasFimVermelho)
        {
            string corGrid;

            if (TempoEstoqueDif == 'S')
            {
                if ((DiasDiferenca >= QtdDiasIniPreto) && (DiasDiferenca <= QtdDiasFimPreto))
                    corGrid = "black";
                else if ((DiasDiferenca >= QtdDiasIniCinza) && (DiasDiferenca <= QtdDiasFimCinza))
                    corGrid = "gray";
                else if ((DiasDiferenca >= QtdDiasIniVerde) && (DiasDiferenca <= QtdDiasFimVerde))
                    corGrid = "green";
                else if ((DiasDiferenca >= QtdDiasIniAzul) && (DiasDiferenca <= QtdDiasFimAzul))
                    corGrid = "blue";
                else if ((DiasDiferenca >= QtdDiasIniVermelho) && (DiasDiferenca <= QtdDiasFimVermelho))
                    corGrid = "red";
                else
                    corGrid = "purple";
            }
            else
            {
                corGrid = this.CorDiasEstoque(DiasDiferenca);
            }
            return corGrid;
        }

        /// <summary>
        /// Fixed bands with exclusive upper limits: under 16 is black, 16 up to under 31 gray, 31
        /// up to under 61 teal, 61 up to under 91 blue, and 91 or more red. So 30.5 is gray and
        /// 90.9 is blue. Unlike the configured ranges, this path uses teal where those use green,
        /// and it never returns purple.
        /// </summary>
        public string CorDiasEstoque(double DiasEstoque)
        {
            string corGrid;

            if (DiasEstoque < 16)
                corGrid = "black";
            else if (DiasEstoque < 31)
                corGrid = "gray";
            else if (DiasEstoque < 61)
                corGrid = "teal";
            else if (DiasEstoque < 91)
                corGrid = "blue";
            else
                corGrid = "red";

            return corGrid;
        }

        /// <summary>
        /// Picks the source by indice: 0 loads proposals plus live vehicle reservations, and any
        /// other value loads reservations on orders. The rows are then grouped by salesperson name,
        /// empresa and revenda, and each group counts its rows with a non-zero Negociado and a
        /// non-zero Reservado.
        /// </summary>
        public List<VendedoresNegociadosReservadosResult> ObterVeiculosNegociadosReservadosPorVendedor(VendedorVeiculosReservadosNegociadosRequest parametros)
        {
            List<VeiculosReservadosProgresso> infoVeiculos;

            if (parametros.indice == 0)
                infoVeiculos = RetornaVeículosReservadosNegociados(parametros.EmpresaRevenda, parametros.Empresa, parametros.Departamento, parametros.NovoUsado);
            else
                infoVeiculos = RetornaVeículosReservadaEmProgresso(parametros.EmpresaRevenda, parametros.Empresa, parametros.Departamento, parametros.NovoUsado);

            // Totalizador adds both counts, so a row flagged both ways counts twice.
            // ReservaEmProgresso counts rows that have a salesperson name. Because that name is
            // also a group key, the count equals the group size, except that it is 0 for the group
            // with a null name.
            List<VendedoresNegociadosReservadosResult> listVendedoresNegociadosReservados = infoVeiculos.GroupBy(v => new
            {
                v.Vendedor,
                v.Empresa,
                v.Revenda
            })
            .Select(g => new VendedoresNegociadosReservadosResult
            {
                NomeVendedor = g.Key.Vendedor,
                TotalNegociados = g.Count(v => v.Negociado != 0),
                TotalReservados = g.Count(v => v.Reservado != 0),
                Empresa = g.Key.Empresa,
                Revenda = g.Key.Revenda,
                Totalizador = g.Count(v => v.Negociado != 0) + g.Count(v => v.Reservado != 0),
                ReservaEmProgresso = g.Count(v => v.Vendedor != null),
            }).ToList();

            if (parametros.VerificarVeiculos == (int)padraoNegociadosReservados.Todos || parametros.indice != (int)IndicesVeiculosNegociadosReservados.VEICULOS_RESERVADOS_NEGOCIADOS)
                return listVendedoresNegociadosReservados;
            else if (parametros.VerificarVeiculos == (int)padraoNegociadosReservados.Negociados)
                return listVendedoresNegociadosReservados.Where(info => info.TotalNegociados > 0).ToList();
            else if (parametros.VerificarVeiculos == (int)padraoNegociadosReservados.Reservados)
                return listVendedoresNegociadosReservados.Where(info => info.TotalReservados > 0).ToList();
            else
                throw new BeltaroException(" Informe o filtro do Veículo correto", statusCode: 412);
        }

        /// <summary>
        /// Detail view for one salesperson. It reloads the same source as the summary and keeps
        /// rows whose Vendedor equals nomeVendedor exactly, so a null name matches only rows
        /// without a salesperson. It then narrows the rows by VerificarVeiculos; unlike the
        /// summary, an unrecognized filter value returns the rows unfiltered instead of failing.
        /// </summary>
        public List<VeiculosReservadosProgresso> ObterVeiculosPorVendedor(VendedorVeiculosReservadosNegociadosRequest parametros, string nomeVendedor)
        {
            List<VeiculosReservadosProgresso> infoVeiculos;

            if (parametros.indice == (int)IndicesVeiculosNegociadosReservados.VEICULOS_RESERVADOS_NEGOCIADOS)
                infoVeiculos = RetornaVeículosReservadosNegociados(parametros.EmpresaRevenda, parametros.Empresa, parametros.Departamento, parametros.NovoUsado);
            else
                infoVeiculos = RetornaVeículosReservadaEmProgresso(parametros.EmpresaRevenda, parametros.Empresa, parametros.Departamento, parametros.NovoUsado);

            List<VeiculosReservadosProgresso> listVendedoresNegociadosReservadosFiltrados = infoVeiculos.Where(v => v.Vendedor == nomeVendedor).ToList();

            if (parametros.VerificarVeiculos == (int)padraoNegociadosReservados.Negociados)
                listVendedoresNegociadosReservadosFiltrados = listVendedoresNegociadosReservadosFiltrados.Where(v => v.Negociado != 0).ToList();
            else if (parametros.VerificarVeiculos == (int)padraoNegociadosReservados.Reservados)
                listVendedoresNegociadosReservadosFiltrados = listVendedoresNegociadosReservadosFiltrados.Where(v => v.Reservado != 0).ToList();

            foreach (var vendedor in listVendedoresNegociadosReservadosFiltrados)
            {
                // In the first source each flag comes from the query as 0 or 1, so this total is
                // 0, 1 or 2 per vehicle.
                vendedor.TotalReservadosNegociados = vendedor.Reservado + vendedor.Negociado;
            }

            return listVendedoresNegociadosReservadosFiltrados;
        }

        /// <summary>
        /// Builds one SQL text as a UNION of two branches. The first branch covers vehicles with a
        /// proposal in situation '2' or '5'. The second covers vehicles flagged RESERVADO = 'S'
        /// whose reservation ends after now and that have no proposal in '2', '5', '7' or '9'. The
        /// same empresa/revenda, departamento and novo/usado conditions are appended to both
        /// branches, and the column order must stay aligned between them for the UNION. UNION also
        /// removes identical rows.
        /// </summary>
        public List<VeiculosReservadosProgresso> RetornaVeículosReservadosNegociados(

            string? EmpresaRevenda,
            int? Empresa,
            string? Departamento,
            int NovoUsado
        )
        {
            // The database name read here is compared with "ORACLE" to choose the phone
            // expressions, the literal proposal value and the date literal.
            string banco = Conexao.BancoDados();

            // Correlated subqueries that resolve names by key. In the first branch P is the
            // proposal, V the vehicle and O the contact; the reservation variants read the
            // salesperson and client keys stored on V.
            string nomeVendedorProposta = $@"(SELECT NOME FROM FAT_VENDEDOR 
  WHERE EMPRESA  = P.EMPRESA 
	  AND REVENDA  = P.REVENDA 
    AND VENDEDOR = P.VENDEDOR) ";

            string nomeVendedorReserva = $@"(SELECT NOME FROM FAT_VENDEDOR 
  WHERE EMPRESA  = V.EMPRESA_VENDEDOR_RESERVA 
	  AND REVENDA  = V.REVENDA_VENDEDOR_RESERVA 
    AND VENDEDOR = V.VENDEDOR_RESERVA) ";

            // Highest proposal number among the vehicle's proposals in situation '2' or '5'. A
            // vehicle with several such proposals still produces one joined row per proposal, and
            // each of those rows shows this same maximum.
            string propostaProposta = $@"(SELECT MAX(PROPOSTA) FROM VEI_PROPOSTA 
  WHERE EMPRESA = V.EMPRESA 
    AND VEICULO = V.VEICULO 
    AND SITUACAO IN ('2','5')) ";

            string nomeClienteProposta = $@"(SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = O.CLIENTE) ";

            string nomeClienteReserva = $@"(SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = V.CLIENTE_RESERVA) ";


            string telefoneCliente = string.Empty;
            string telefoneReserva = string.Empty;

            // Oracle concatenates with || and other databases with CONCAT; both produce the area
            // code, a space and the number, for example "11 912345678".
            if (banco == "ORACLE")
            {
                telefoneCliente = $@"(SELECT CAST(DDD_TELEFONE AS VARCHAR(3)) ||' '||CAST(TELEFONE AS VARCHAR(10)) FROM FAT_CLIENTE 
  WHERE CLIENTE  = O.CLIENTE) ";

                telefoneReserva = $@"(SELECT CAST(DDD_TELEFONE AS VARCHAR(3)) ||' '||CAST(TELEFONE AS VARCHAR(10)) FROM FAT_CLIENTE 
  WHERE CLIENTE  = V.CLIENTE_RESERVA) ";
            }
            else
            {
                telefoneCliente = $@"(SELECT CONCAT(CAST(DDD_TELEFONE AS VARCHAR(3)), ' ', CAST(TELEFONE AS VARCHAR(10))) 
                                        FROM FAT_CLIENTE 
                                        WHERE CLIENTE = O.CLIENTE) ";

                telefoneReserva = $@"(SELECT CONCAT(CAST(DDD_TELEFONE AS VARCHAR(3)), ' ', CAST(TELEFONE AS VARCHAR(10))) 
                                        FROM FAT_CLIENTE 
                                        WHERE CLIENTE = V.CLIENTE_RESERVA) ";
            }

            // Reserved vehicles have no proposal, so the second branch selects a literal 0, which
            // is cast to integer outside Oracle.
            string proposta = banco == "ORACLE" ? "0 " : "cast (0 as integer) ";

            // Yields 1 when the vehicle has at least one proposal in situation '2' or '5'. The
            // first branch already requires P.SITUACAO to be in those values, so every row of that
            // branch gets 1.
            string negociado = $@"CASE WHEN (SELECT COUNT(*) FROM VEI_PROPOSTA 
            WHERE EMPRESA = V.EMPRESA 
              AND VEICULO = V.VEICULO 
              AND SITUACAO IN ('2','5')) > 0 
     THEN 1 
     ELSE 0 END ";

            // Sum of the payments for the proposal's final negotiation. It is null when there are
            // no payments, since SUM over no rows is null.
            string valor = $@"(SELECT SUM(VAL_PAGAMENTO) FROM VEI_PAGAMENTO 
  WHERE EMPRESA    = P.EMPRESA 
    AND REVENDA    = P.REVENDA 
    AND PROPOSTA   = P.PROPOSTA 
    AND NEGOCIACAO = P.NEGOCIACAO_FINAL) ";

            string QueryEmpresaRevenda = "";

            // Empresa and Departamento start the bind-parameter bag. The empresa/revenda helper
            // receives this bag and returns the one to use afterwards, which replaces it.
            ExpandoObject? parametros = CNPUtils.GetExpandibleObject(new { Empresa, Departamento });

            // EmpresaRevenda is matched against V.EMPRESA and V.REVENDA_ORIGEM through a generated
            // condition wrapped in parentheses; its values come back in sqlResult.Parameter.
            if (!string.IsNullOrEmpty(EmpresaRevenda))
            {
                var sqlResult = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    EmpresaRevenda,
                    "V.EMPRESA",
                    "V.REVENDA_ORIGEM",
                    parametros);

                QueryEmpresaRevenda = $" AND ({sqlResult.Command}) ";
                parametros = sqlResult.Parameter;
            }

            string queryNovoUsado = "";
            // Only TipoVeiculo.Novo and TipoVeiculo.Usado restrict NOVO_USADO, to 'N' and 'U'
            // respectively. Any other value adds no condition.
            switch (NovoUsado)
            {
                case (int)TipoVeiculo.Novo:
                    queryNovoUsado = $" AND V.NOVO_USADO='N'";
                    break;
                case (int)TipoVeiculo.Usado:
                    queryNovoUsado = $" AND V.NOVO_USADO='U'";
                    break;
                default:
                    break;
            }

            string queryDepartamento = "";
            // Departamento is a comma-separated list, with or without quotes, turned into numbered
            // bind parameters. For example, "'A', 'B'" becomes DepartamentoIn0 = A and
            // DepartamentoIn1 = B, with the condition IN (:DepartamentoIn0, :DepartamentoIn1). The
            // ??= covers a null bag.
            if (Departamento != null)
            {
                parametros ??= new ExpandoObject();
                var parametrosDepartamento = (IDictionary<string, object?>)parametros;
                var nomesDepartamento = new List<string>();
                string[] itensDepartamento = Departamento!.Split(',');

                for (int i = 0; i < itensDepartamento.Length; i++)
                {
                    string nome = $"DepartamentoIn{i}";
                    parametrosDepartamento[nome] = itensDepartamento[i].Trim().Trim('\'');
                    nomesDepartamento.Add($":{nome}");
                }

                queryDepartamento = $" AND V.DEPARTAMENTO IN ({string.Join(", ", nomesDepartamento)}) ";
            }

            // First branch: implicit joins of proposal, contact, vehicle and model, limited to
            // proposals in situation '2' or '5'. The rows are fixed as not reserved and not sold.
            string query = $@"SELECT 
  V.EMPRESA,
  V.REVENDA_ORIGEM REVENDA,
  {nomeVendedorProposta} Vendedor,
  {propostaProposta} Proposta,
  {nomeClienteProposta} Cliente,
  {telefoneCliente}Telefone,
  CAST(0 AS NUMERIC(1)) Reservado,
  {negociado} Negociado,
  CAST(0 AS NUMERIC(1)) Vendido,
  {valor} Valor,
  M.DES_MODELO Modelo,
  V.VEICULO Veiculo,
  V.CHASSI Chassi, 
  V.DTA_FIM_RESERVA DataFimReserva
FROM VEI_PROPOSTA P, CAC_CONTATO O, VEI_VEICULO V, VEI_MODELO M 
WHERE P.EMPRESA = V.EMPRESA  
  AND P.VEICULO = V.VEICULO
  AND P.EMPRESA = O.EMPRESA  
  AND P.REVENDA = O.REVENDA  
  AND P.CONTATO = O.CONTATO 
  AND V.EMPRESA = M.EMPRESA 
  AND V.MODELO = M.MODELO 
  AND P.SITUACAO IN ('2','5')
" + QueryEmpresaRevenda + queryDepartamento + queryNovoUsado;

            // With an Empresa the branch binds :Empresa; without one, any positive empresa is
            // accepted. The same choice is repeated after the second branch, because each side of
            // the UNION carries its own conditions.
            if (Empresa != null)
            {
                query += @"
  AND V.EMPRESA IN ( :Empresa )";
            }
            else
            {
                query += @"
  AND V.EMPRESA > 0 ";
            }

            // Public price plus a paint surcharge chosen by the service record's TIPO_PINTURA 'M',
            // 'P' or 'E'. Revenda prices take priority over model prices, and missing values count
            // as 0. For example, a model price of 100000 with a revenda surcharge of 2000 for type
            // 'M' gives 102000. Any other paint type uses only the model's public price.
            string valorVeiculo = $@"CASE F.TIPO_PINTURA
    WHEN 'M' THEN COALESCE(P.PRECO_PUBLICO, M.PRECO_PUBLICO, 0)+COALESCE(P.VAL_PINTURA_M, M.VAL_PINTURA_M, 0)
   WHEN 'P' THEN COALESCE(P.PRECO_PUBLICO, M.PRECO_PUBLICO, 0)+COALESCE(P.VAL_PINTURA_P, M.VAL_PINTURA_P, 0)
   WHEN 'E' THEN COALESCE(P.PRECO_PUBLICO, M.PRECO_PUBLICO, 0)+COALESCE(P.VAL_PINTURA_E, M.VAL_PINTURA_E, 0)
   ELSE COALESCE(M.PRECO_PUBLICO, 0) END Valor";

            // Second branch: live reservations, fixed as reserved, not negotiated and not sold.
            // The inner join requires a service record matching the vehicle's chassi, so reserved
            // vehicles without one are not listed.
            query += $@" UNION 
SELECT V.EMPRESA,
   V.REVENDA_ORIGEM REVENDA,
       {nomeVendedorReserva}
Vendedor,
       {proposta}
Proposta,
       {nomeClienteReserva}
Cliente,
       {telefoneReserva}
Telefone,
       CAST(1 AS NUMERIC(1)) Reservado,
       CAST(0 AS NUMERIC(1)) Negociado,
       CAST(0 AS NUMERIC(1)) Vendido,
       {valorVeiculo},      
       M.DES_MODELO,
       V.VEICULO, 
       V.CHASSI,
       V.DTA_FIM_RESERVA 
FROM VEI_VEICULO V 
      INNER JOIN OFI_FICHA_SEGUIMENTO F ON (V.CHASSI  = F.CHASSI) 
      INNER JOIN VEI_MODELO M ON 
      (V.EMPRESA = M.EMPRESA AND
       V.MODELO  = M.MODELO) LEFT OUTER JOIN VEI_MODELO_PRECO P ON 
      (V.EMPRESA = P.EMPRESA AND
       V.MODELO  = P.MODELO  AND
       V.REVENDA_ORIGEM = P.REVENDA)
WHERE 
     V.RESERVADO = 'S' AND      
           V.DTA_FIM_RESERVA > {CNPUtils.DataHoraPSql(DateTime.Now, banco)} AND      
           V.VEICULO NOT IN (
               SELECT 
                VEICULO 
               FROM VEI_PROPOSTA 
               WHERE   
                EMPRESA = V.EMPRESA   
                AND VEICULO = V.VEICULO   
                AND SITUACAO IN ('2','5','7','9')
            ) " + QueryEmpresaRevenda + queryDepartamento + queryNovoUsado;

            if (Empresa != null)
            {
                query += @"
  AND V.EMPRESA IN ( :Empresa )";
            }
            else
            {
                query += @"
  AND V.EMPRESA > 0 ";
            }

            // Runs the assembled UNION with the accumulated parameter bag and maps the rows to
            // VeiculosReservadosProgresso.
            return DbContext
                .ObterLista<VeiculosReservadosProgresso>(query, parametros);
        }

        /// <summary>
        /// Lists orders from VEI_PEDIDO in situation 0 or 1 that carry a reservation salesperson
        /// and whose reservation ends after now. The salesperson, client and phone are resolved by
        /// subquery, and the order number is returned under the Proposta alias. Only EmpresaRevenda
        /// adds a condition to this query.
        /// </summary>
        public List<VeiculosReservadosProgresso> RetornaVeículosReservadaEmProgresso(

            string? EmpresaRevenda,
            int? Empresa,
            string? Departamento,
            int NovoUsado
        )
        {
            string banco = Conexao.BancoDados();

            string nomeVendedor = $@"(SELECT NOME FROM FAT_VENDEDOR 
                                    WHERE EMPRESA  = P.EMPRESA 
                                      AND REVENDA  = P.REVENDA_RESERVA 
                                      AND VENDEDOR = P.VENDEDOR_RESERVA) ";

            string nomeCliente = $@"(SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = P.CLIENTE_RESERVA) ";

            string telefoneCliente = $@"";

            // Phone text uses TO_CHAR with || on Oracle and CONVERT with + elsewhere, putting a
            // space between the area code and the number.
            if (banco == "ORACLE")
                telefoneCliente = $@"(SELECT TO_CHAR(DDD_TELEFONE) || ' ' || TO_CHAR(TELEFONE) FROM FAT_CLIENTE 
                                                        WHERE CLIENTE  = P.CLIENTE_RESERVA) ";

            else
                telefoneCliente = $@" (SELECT CONVERT(VARCHAR, DDD_TELEFONE) + ' ' + CONVERT(VARCHAR, TELEFONE)
                                                    FROM FAT_CLIENTE
                                                        WHERE CLIENTE = P.CLIENTE_RESERVA) ";

            string QueryEmpresaRevenda = "";

            // The bag stays null when no EmpresaRevenda list is given, since the query then has no
            // bind parameters.
            ExpandoObject? parametros = null;

            if (!string.IsNullOrEmpty(EmpresaRevenda))
            {
                // Here the generated condition tests the order's P.EMPRESA and P.REVENDA_ORIGEM
                // instead of the vehicle's columns.
                var sqlResult = CNPUtils.GetSqlInClauseEmpresaRevenda(EmpresaRevenda, "P.EMPRESA", "P.REVENDA_ORIGEM");

                QueryEmpresaRevenda = $" AND ({sqlResult.Command}) ";
                parametros = sqlResult.Parameter;
            }

            string query = $@"SELECT 
  P.EMPRESA,
  P.REVENDA_RESERVA REVENDA,
  {nomeVendedor}Vendedor,
  {nomeCliente}Cliente,
  {telefoneCliente}Telefone,M.DES_MODELO,P.PEDIDO as Proposta,P.PEDIDO_FABRICA,P.DTA_FIM_RESERVA as DataFimReserva 
FROM VEI_PEDIDO P, VEI_MODELO M 
WHERE P.EMPRESA = M.EMPRESA 
  AND P.MODELO = M.MODELO 
  AND P.SITUACAO IN (0, 1) 
  AND P.VENDEDOR_RESERVA IS NOT NULL 
  AND P.DTA_FIM_RESERVA > {CNPUtils.DataHoraPSql(DateTime.Now, banco)}" + QueryEmpresaRevenda;

            return DbContext
                .ObterLista<VeiculosReservadosProgresso>(query, parametros, null, true);
        }


        /// <summary>
        /// Maps the user's function permissions to column visibility flags. CustoPresVisible always
        /// mirrors CustoVisible, which comes from code 120. A failing lookup is rethrown as a plain
        /// Exception with the inner message appended.
        /// </summary>
        public PermissaoCamposConsultaVeiculosModel PermissaoCamposConsultaEstoque(FiltroPermissaoCamposConsultaVeiculosModel pFiltro)
        {
            try
            {
                var model = new PermissaoCamposConsultaVeiculosModel();

                FuncoesGerais geral = new FuncoesGerais();
                model.CustoVisible = geral.PermissaoFuncao(pFiltro.Usuario, 120);
                model.CustoPresVisible = model.CustoVisible;
                model.ValCompraVisible = geral.PermissaoFuncao(pFiltro.Usuario, 264);
                model.ValCustoContabilVisible = geral.PermissaoFuncao(pFiltro.Usuario, 265);
                model.PrecoMinimoComercializacaoVisible = geral.PermissaoFuncao(pFiltro.Usuario, 163);
                model.PrecoConcessionariaVisible = geral.PermissaoFuncao(pFiltro.Usuario, 266);
                model.Funcao284 = geral.PermissaoFuncao(pFiltro.Usuario, 284);
                model.Funcao449 = geral.PermissaoFuncao(pFiltro.Usuario, 449);

                return model;
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao verificar permissão dos campos da consulta de estoque. " + e.Message);
            }

        }

        /// <summary>
        /// Passes straight through to the supplied ICacInteresseModulo; no state of this class is
        /// involved.
        /// </summary>
        public UltimoInteresseClienteModel ObterUltimoInteresseCliente(int empresa, int revenda, int cliente, ICacInteresseModulo cacInteresseModulo)
        {
            return cacInteresseModulo.ObterUltimoInteresseCliente(empresa, revenda, cliente);
        }

        /// <summary>
        /// Reserves a vehicle for the calling user's salesperson for TEMPO_MAXIMO_RESERVA hours.
        /// The checks run in order: the vehicle exists, it has no live reservation, and the user is
        /// a salesperson. Each failure is a BeltaroException with status 412. That exception passes
        /// through unchanged, while any other exception is rewrapped with the vehicle code in the
        /// message.
        /// </summary>
        public ResultadoReservaModel ReservarVeiculo(FiltroReservarModel pFiltro)
        {

            try
            {
                var resultado = new ResultadoReservaModel();

                VeiVeiculoModulo modVeiculo = new VeiVeiculoModulo();
                FatVendedorModulo modVendedor = new FatVendedorModulo();

                resultado.VeiculoReservado = false;
                // A reservation counts as live only if Reservado is 'S' and DtaFimReserva is later
                // than now. A null end date defaults to yesterday, so 'S' without an end date does
                // not block a new reservation. The error message names the current salesperson,
                // with -1 passed for any missing key.
                VeiVeiculoReservaModel veiculo = modVeiculo.ObterDadosReserva(pFiltro.Empresa, pFiltro.Veiculo);

                // Verifica se existe veículo...
                if (veiculo == null)
                    throw new BeltaroException("Veículo não identificado!", statusCode: 412);

                // Verifica se o veículo já está reservado...
                if (veiculo.Reservado == 'S' && veiculo.DtaFimReserva.GetValueOrDefault(DateTime.Now.AddDays(-1)) > DateTime.Now)
                    throw new BeltaroException($"Este veículo já está reservado.\r\nVendedor [{modVendedor.ObterVendedorNome(veiculo.EmpresaVendedorReserva.GetValueOrDefault(-1), veiculo.RevendaVendedorReserva.GetValueOrDefault(-1), veiculo.VendedorReserva.GetValueOrDefault(-1))}" +
                                    $" Data de Fim da Reserva: {veiculo.DtaFimReserva}]", statusCode: 412);

                // Obtém o Índice do Vendedor pela Empresa x Revenda x Usuário...
                int? vendedor = modVendedor.ObterVendedor(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Usuario);

                // ObterVendedor maps empresa, revenda and user to a salesperson code; without one,
                // the reservation is refused.
                if (!vendedor.HasValue)
                    throw new BeltaroException("Usuário não é vendedor.", statusCode: 412);

                // Without an explicit client, the reservation is made for the client registered
                // for the revenda itself.
                int? cliente = pFiltro.Cliente ?? new GerRevendaModulo().ObterRevendaCliente(pFiltro.Empresa, pFiltro.Revenda);
                // A missing TEMPO_MAXIMO_RESERVA reads as 0 hours, which makes the end time equal
                // to the moment of reserving. A value of 48 ends the reservation about two days
                // after DtaReserva.
                int tempoMaximo = new VeiParametroModulo().ObterParametro<int?>(pFiltro.Empresa, pFiltro.Revenda, "TEMPO_MAXIMO_RESERVA") ?? 0;

                // The reservation is held by a salesperson of the same empresa and revenda the
                // request came from, and ObservacaoReserva is cleared on every new reservation.
                var veiVeiculoReservaModel = new VeiVeiculoReservaModel
                {
                    Empresa = pFiltro.Empresa,
                    Veiculo = pFiltro.Veiculo,
                    ClienteReserva = cliente,
                    EmpresaVendedorReserva = pFiltro.Empresa,
                    RevendaVendedorReserva = pFiltro.Revenda,
                    VendedorReserva = vendedor,
                    DtaReserva = DateTime.Now,
                    DtaFimReserva = DateTime.Now.AddHours(tempoMaximo),
                    ObservacaoReserva = null,
                    Reservado = 'S',
                };

                // Receives both the current record read above and the new values, together with
                // the revenda and user; the write happens inside this call.
                modVeiculo.AtualizarVeiVeiculoReserva(veiculo, veiVeiculoReservaModel, pFiltro.Revenda, pFiltro.Usuario);

                resultado.VeiculoReservado = true;
                // DataHoraReserva returns the end of the reservation, not the moment it was made.
                resultado.DataHoraReserva = veiVeiculoReservaModel.DtaFimReserva!.Value;
                resultado.Mensagem = "Veículo reservado com sucesso.";

                return resultado;
            }
            catch (Exception e)
            {
                // An exact type check: subclasses of BeltaroException do not match and are wrapped
                // like any other exception.
                if (e.GetType() == typeof(BeltaroException))
                    throw (BeltaroException)e;
                else
                    throw new Exception("Falha ao reservar o veículo " + pFiltro.Veiculo + ". " + e.Message);
            }
        }

        /// <summary>
        /// Stores the reservation note truncated to 40 characters; a 55-character note keeps its
        /// first 40. The current note is read first and passed with the new one to
        /// AtualizarVeiVeiculoObservacaoReserva. A null or empty note is passed as it is.
        /// </summary>
        public void AtualizarObservacaoReservaVeiculo(FiltroObservacaoReservaModel pFiltro)
        {
            try
            {
                if (!string.IsNullOrEmpty(pFiltro.ObservacaoReserva) && pFiltro.ObservacaoReserva.Length > 40)
                    pFiltro.ObservacaoReserva = pFiltro.ObservacaoReserva.Substring(0, 40);

                VeiVeiculoModulo modVeiculo = new VeiVeiculoModulo();

                VeiVeiculoObservacaoReservaModel veiculo = new VeiVeiculoObservacaoReservaModel
                {
                    Empresa = pFiltro.Empresa,
                    Veiculo = pFiltro.Veiculo,
                    ObservacaoReserva = pFiltro.ObservacaoReserva
                };

                modVeiculo.AtualizarVeiVeiculoObservacaoReserva(modVeiculo.ObterDadosObservacaoReserva(pFiltro.Empresa, pFiltro.Veiculo), veiculo, pFiltro.Revenda, pFiltro.Usuario);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao atualizar a observação de reserva do veículo " + pFiltro.Veiculo + ". " + e.Message);
            }
        }

        /// <summary>
        /// Método que retorna uma lista de veículos da Tela Atendimento de veículos.
        /// </summary>
        /// <param name="filtroConsultaVeiculosExibicao"></param> 
        /// <returns></returns>
        public List<VeiculoAtendimentoModel> ConsultarVeiculosAtendimento(FiltroConsultaVeiculosExibicaoModel filtroConsultaVeiculosExibicao)
        {
            // Exactly one SQL text is chosen. In-service searches go by chassi, else by fleet,
            // else by client; other searches go by fleet, else by client. The filter object itself
            // supplies the values for :Chassi, :Frota and :Cliente.
            string hql = "";

            if (filtroConsultaVeiculosExibicao.PesquisarVeiculoEmAtendimento)
            {
                if (!string.IsNullOrEmpty(filtroConsultaVeiculosExibicao.Chassi))
                    hql += RetornarVeiculosEmAtendimentoPorChassi();

                else if (!string.IsNullOrEmpty(filtroConsultaVeiculosExibicao.Frota))
                    hql += RetornarVeiculosEmAtendimentoPorFrota();

                else
                    hql += RetornarVeiculosEmAtendimentoClienteSemFrota();
            }
            else
            {
                if (!string.IsNullOrEmpty(filtroConsultaVeiculosExibicao.Frota))
                    hql += RetornarVeiculosSemAtendimentoComFrota();

                else
                    hql += RetornarVeiculosSemAtendimentoSemFrota();
            }

            return this.DbContext.ObterLista<VeiculoAtendimentoModel>(hql, filtroConsultaVeiculosExibicao);
        }

        /// <summary>
        /// Vehicles matching the chassi that the client currently owns, united with vehicles the
        /// client is registered to use. :Chassi is compared with LIKE, so wildcards in it widen the
        /// match. The shared column list ends with a comma, and Vendedor is appended as the last
        /// column.
        /// </summary>
        private string RetornarVeiculosEmAtendimentoPorChassi()
        {
            return $@"SELECT {ObterCamposRetornoQuery()} 
              fp.VENDEDOR Vendedor 
                            FROM ofi_ficha_proprietario fp 
                            INNER JOIN ofi_ficha_seguimento fs on (fp.chassi = fs.chassi) 
                            LEFT OUTER JOIN vei_modelo vemo on (fs.empresa = vemo.empresa) and (fs.modelo = vemo.modelo) 
                            WHERE fs.chassi like :Chassi
                                  AND fp.chassi  = fs.chassi 
                                  AND fp.cliente = :Cliente
                                  AND fp.proprietario_atual = 'S' 
                            UNION 

                            SELECT    {ObterCamposRetornoQuery()} 
              	  fp.VENDEDOR Vendedor 
                            FROM ofi_ficha_proprietario_usuario fpu 
                              inner join ofi_ficha_proprietario fp on (fp.chassi  = fpu.chassi) and (fp.cliente = fpu.cliente) 
                              inner join ofi_ficha_seguimento fs on (fs.chassi = fpu.chassi) 
                              left outer join vei_modelo vemo on (fs.empresa = vemo.empresa) and (fs.modelo = vemo.modelo) 
                            WHERE fpu.chassi like :Chassi 
                            AND fpu.cliente_usuario = :Cliente";
        }

        /// <summary>
        /// The first branch selects vehicles by fleet code from the service record, with no client
        /// condition and an empty Vendedor. The second branch adds open appointments without a
        /// chassi for that fleet and the client's contacts, excluding situation 8. Its hand-written
        /// columns follow the order of ObterCamposRetornoQuery, with the scheduling date in
        /// DataVenda.
        /// </summary>
        private string RetornarVeiculosEmAtendimentoPorFrota()
        {
            return @"SELECT " + ObterCamposRetornoQuery() + @" 
                         cast('' as char(1)) Vendedor 
                      FROM  ofi_ficha_seguimento fs 
                      LEFT OUTER JOIN vei_modelo vemo on(fs.empresa = vemo.empresa) AND (fs.modelo = vemo.modelo) 
                      WHERE fs.cod_frota = :Frota
                      
                      UNION
 
                      SELECT DISTINCT mv.MODELO Modelo,  ato.dta_agendamento DataVenda, 
                                      ato.CHASSI Chassi,
                                      ato.PLACA Placa, 
                                      ato.COD_FROTA CodFrota, 
                                      ato.ANO_MODELO AnoModelo, 
                                      ato.ANO_FABRICACAO AnoFabricacao, 
                                      CAST('N' as CHAR(1)) ListaNegra, 
                                      CAST('N' as CHAR(1)) RevisaoAntecipada, 
                                      mv.DES_MODELO DesModelo, 
                                      CAST('0' as INTEGER) Contrato, 
                                      ATO.Contato Contato, 
                                      v.nome Vendedor
                                 FROM    OFI_ATENDIMENTO ATO, CAC_CONTATO CT, VEI_MODELO MV, FAT_VENDEDOR V  
                                 WHERE V.EMPRESA  = ATO.EMPRESA 
                                 AND   V.REVENDA  = ATO.REVENDA 
                                 AND   V.VENDEDOR = ATO.VENDEDOR 
                                 AND   MV.EMPRESA = ATO.EMPRESA 
                                 AND   MV.MODELO  = ATO.MODELO 
                                 AND   ATO.EMPRESA = CT.EMPRESA 
                                 AND   ATO.REVENDA = CT.REVENDA 
                                 AND   ATO.CONTATO = CT.CONTATO 
                                 AND   ATO.SITUACAO <> 8 
                                 AND   ATO.CHASSI is null 
                                 AND   ATO.COD_FROTA = :Frota 
                                 AND   CT.CLIENTE =  :Cliente ";
        }

        /// <summary>
        /// Three branches: vehicles the client currently owns, vehicles the client uses, and the
        /// client's appointments in situation 0 without a chassi scheduled after today. For
        /// appointments, the scheduling date fills the DataVenda column. The date literal follows
        /// bancoDeDados.
        /// </summary>
        private string RetornarVeiculosEmAtendimentoClienteSemFrota()
        {
            return $@"  SELECT  {ObterCamposRetornoQuery()} 
								fp.VENDEDOR Vendedor 
                          FROM  ofi_ficha_proprietario fp 
                                inner join ofi_ficha_seguimento fs ON  (fp.chassi = fs.chassi) 
                                left outer join vei_modelo vemo ON (fs.empresa = vemo.empresa) and (fs.modelo = vemo.modelo) 
                          WHERE fp.proprietario_atual = 'S' and fp.cliente = :Cliente
						 
						  UNION 

                          SELECT {ObterCamposRetornoQuery()} 
						 		 fp.VENDEDOR Vendedor 
                           FROM  ofi_ficha_proprietario_usuario fpu 
                                 inner join ofi_ficha_proprietario fp ON (fp.chassi  = fpu.chassi) and (fp.cliente = fpu.cliente) 
                                 inner join ofi_ficha_seguimento fs ON (fpu.chassi = fs.chassi) 
                                 left outer join vei_modelo vemo ON (fs.empresa = vemo.empresa) and (fs.modelo = vemo.modelo) 
                           WHERE fpu.cliente_usuario = :Cliente
                         
                           UNION 

                           SELECT DISTINCT mv.MODELO Modelo,  ato.dta_agendamento DataVenda, 
                                  ato.CHASSI Chassi,  ato.PLACA Placa, ato.COD_FROTA CodFrota, 
                                  ato.ANO_MODELO AnoModelo, ato.ANO_FABRICACAO AnoFabricacao, 
                                  CAST('N' as CHAR(1)) ListaNegra, 
                                  CAST('N' as CHAR(1)) RevisaoAntecipada, 
                                  mv.DES_MODELO DesModelo, CAST('0' as integer) Contrato, 
                                  ATO.Contato Contato,v.nome Vendedor
                            FROM  OFI_ATENDIMENTO ATO, CAC_CONTATO CT, VEI_MODELO MV, FAT_VENDEDOR V 
                            WHERE V.EMPRESA  = ATO.EMPRESA 
                            AND   V.REVENDA  = ATO.REVENDA 
                            AND   V.VENDEDOR = ATO.VENDEDOR 
                            AND   MV.EMPRESA = ATO.EMPRESA 
                            AND   MV.MODELO  = ATO.MODELO 
                            AND   ATO.EMPRESA = CT.EMPRESA 
                            AND   ATO.REVENDA = CT.REVENDA 
                            AND   ATO.CONTATO = CT.CONTATO 
                            AND   ATO.SITUACAO = 0 
                            AND   ATO.CHASSI IS NULL 
                            AND   ATO.DTA_AGENDAMENTO IS NOT NULL 
                            AND   ATO.DTA_AGENDAMENTO >  {CNPUtils.DataPSql(DateTime.Now, bancoDeDados)} 
                            AND   CT.CLIENTE =  :Cliente";
        }

        /// <summary>
        /// Vehicles the client currently owns or uses, limited to :Frota, each also returning the
        /// client's CALCULA_ICMRET_VENDA_DE value. The final ORDER BY chassi applies to the whole
        /// UNION.
        /// </summary>
        private string RetornarVeiculosSemAtendimentoComFrota()
        {
            return $@"SELECT   {ObterCamposRetornoQuery()} 
                               C.CALCULA_ICMRET_VENDA_DE CalculaIcmretVenda, 
							   fp.VENDEDOR Vendedor 
                        FROM  ofi_ficha_proprietario fp 
                              INNER JOIN ofi_ficha_seguimento fs ON (fp.chassi = fs.chassi) 
                              INNER JOIN fat_cliente c ON (fp.cliente = c.cliente) 
                              LEFT OUTER JOIN vei_modelo vemo ON (fs.empresa = vemo.empresa) AND (fs.modelo = vemo.modelo) 
                        WHERE fp.proprietario_atual = 'S' 
                        AND   c.cliente  =  :Cliente
                        AND   fs.cod_frota = :Frota 

                        UNION
						
                        SELECT {ObterCamposRetornoQuery()} 
                               C.CALCULA_ICMRET_VENDA_DE CalculaIcmretVenda, 
							   fp.VENDEDOR Vendedor 
                               FROM  ofi_ficha_proprietario_usuario fpu 
                               INNER JOIN ofi_ficha_proprietario fp ON (fp.chassi  = fpu.chassi) AND (fp.cliente = fpu.cliente) 
                               INNER JOIN ofi_ficha_seguimento fs ON (fs.chassi = fpu.chassi) 
                               INNER JOIN fat_cliente c ON (fp.cliente = c.cliente) 
                               LEFT OUTER JOIN vei_modelo vemo ON (fs.empresa = vemo.empresa) AND (fs.modelo = vemo.modelo) 
                        WHERE fpu.cliente_usuario = :Cliente
                        AND   fs.cod_frota = :Frota
                        ORDER BY chassi";
        }



        /// <summary>
        /// Same owner and user branches without the fleet condition and without ordering. Here the
        /// user branch filters on fpu.cliente.
        /// </summary>
        private string RetornarVeiculosSemAtendimentoSemFrota()
        {
            return $@"SELECT {ObterCamposRetornoQuery()}
							  C.CALCULA_ICMRET_VENDA_DE CalculaIcmretVenda, 
							  fp.VENDEDOR Vendedor 
                       FROM   ofi_ficha_proprietario fp 
                              INNER JOIN ofi_ficha_seguimento fs ON (fp.chassi = fs.chassi) 
                              INNER JOIN fat_cliente c ON (fp.cliente = c.cliente) 
                              LEFT OUTER JOIN vei_modelo vemo ON (fs.empresa = vemo.empresa) AND (fs.modelo = vemo.modelo) 
                       WHERE  fp.proprietario_atual = 'S' 
                              AND  c.cliente  = :Cliente

                       UNION

                       SELECT {ObterCamposRetornoQuery()}
                              C.CALCULA_ICMRET_VENDA_DE CalculaIcmretVenda, 
							  fp.VENDEDOR Vendedor 
                        FROM  ofi_ficha_proprietario_usuario fpu 
                              INNER JOIN ofi_ficha_proprietario fp ON (fp.chassi  = fpu.chassi) AND (fp.cliente = fpu.cliente) 
                              INNER JOIN ofi_ficha_seguimento fs ON (fp.chassi = fs.chassi) 
                              INNER JOIN fat_cliente c ON (fp.cliente = c.cliente) 
                              LEFT OUTER JOIN vei_modelo vemo ON (fs.empresa = vemo.empresa) AND (fs.modelo = vemo.modelo) 
                        WHERE fpu.cliente  = :Cliente ";
        }

        /// <summary>
        /// Shared leading columns for the service queries, ending with a comma so each caller
        /// appends its own final columns. Contrato is the highest maintenance contract linked to
        /// the chassi that started on or before today and has no end date or ends today or later.
        /// Contato is always 0 here.
        /// </summary>
        private string ObterCamposRetornoQuery()
        {
            return $@" fs.MODELO Modelo, 
					   fs.DTA_VENDA DataVenda, 
					   fs.CHASSI Chassi, 
					   fs.PLACA Placa, 
					   fs.COD_FROTA CodFrota, 
                       fs.ANO_MODELO AnoModelo, 
					   fs.ANO_FABRICACAO AnoFabricacao, 
					   fs.LISTA_NEGRA ListaNegra, 
                       fs.REVISAO_ANTECIPADA RevisaoAntecipada, 
                       vemo.DES_MODELO DesModelo, 
                       (SELECT max(cm.contrato) 
                         FROM ofi_contrato_chassi cc, ofi_contrato_manutencao cm 
                         WHERE cc.empresa = cm.empresa  
                         AND cc.revenda = cm.revenda  
                         AND cc.contrato= cm.contrato 
                         AND cc.chassi = fs.chassi 
                         AND cm.dta_inicial <=  {CNPUtils.DataPSql(DateTime.Now, bancoDeDados)} 
                         AND (cm.dta_final is null or cm.dta_final >= {CNPUtils.DataPSql(DateTime.Now, bancoDeDados)})) Contrato, 
                       CAST('0' as integer) Contato, ";
        }



        /// <summary>
        /// Método que retorna uma lista de veículos da Consulta de Propostas [Criar / Editar].
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="veiAvaliacaoModulo"></param>
        /// <param name="veiBolsaVeiculoModulo"></param>
        /// <param name="veiPedidoModulo"></param>
        /// <param name="veiVeiculoModulo"></param>
        /// <returns></returns>
        public List<VeiConsultaVeiculoModel> ConsultarVeiculosProposta(
                VeiFiltroConsultaVeiculoModel filtro,
                IVeiAvaliacaoModulo veiAvaliacaoModulo,
                IVeiBolsaVeiculoModulo veiBolsaVeiculoModulo,
                IVeiPedidoModulo veiPedidoModulo,
                IVeiVeiculoModulo veiVeiculoModulo)
        {
            // Expired reservations are cancelled for the empresa of every requested revenda before
            // the search, each call in its own transaction. An empresa that appears for several
            // revendas is processed once per revenda.
            List<GerRevendaBaseModel> listaGerRevenda = new GerRevendaModulo().ObterRegistroGerRevenda(filtro.Empresa, filtro.EmpresaRevenda);

            foreach (var rev in listaGerRevenda)
            {
                CancelarReservasVencidas(rev.Empresa, DateTime.Now, string.Empty, filtro.Usuario);
            }

            List<VeiConsultaVeiculoModel> listaDominio = new List<VeiConsultaVeiculoModel>();

            // Stock vehicles are always listed. The Bolsa, Pedidos and Avaliacoes flags each
            // append another source in that order, and duplicates are not removed.
            listaDominio.AddRange(veiVeiculoModulo.ObterInformacoesListaVeiConsultaVeiculo(filtro));
            if (filtro.Bolsa) listaDominio.AddRange(veiBolsaVeiculoModulo.ObterInformacoesListaVeiConsultaVeiculoBolsa(filtro));
            if (filtro.Pedidos) listaDominio.AddRange(veiPedidoModulo.ObterInformacoesListaVeiConsultaVeiculoPedido(filtro));
            if (filtro.Avaliacoes) listaDominio.AddRange(veiAvaliacaoModulo.ObterInformacoesListaVeiConsultaVeiculoInclusaoAvaliacao(filtro));

            return listaDominio;
        }

        /// <summary>
        /// Runs in one DbContext transaction, committed at the end or rolled back on any exception.
        /// Nothing is cancelled unless the empresa has the LOC product. In that case, the empresa's
        /// CancelaReservaBanco setting, the list of expired reservations and the veiculo argument
        /// decide whether cancellation runs. The proposal search passes string.Empty as veiculo.
        /// </summary>
        public void CancelarReservasVencidas(int empresa, DateTime data, string veiculo, int usuario)
        {
            // The LOC check runs before the transaction starts and gates all the work inside it.
            bool PossuiProdutoLOC = ChaveMelveLinModulo.ProdutoLiberado(empresa, "LOC", false);
            List<VeiculoReservaVencidaModel> reservasVencidas = new();

            DbTransaction transaction = DbContext.BeginTrasaction();
            try
            {
                if (PossuiProdutoLOC)
                {
                    VeiVeiculoModulo mVeiVeiculo = new VeiVeiculoModulo(DbContext);
                    // The expired list is read before anything is cancelled, so it still holds the
                    // reservations about to be cancelled and can feed the messages afterwards.
                    reservasVencidas = mVeiVeiculo.ObterVeiculosComReservasVencidas(empresa, veiculo, data, transaction);

                    GerEmpresaModulo gerEmpresaModulo = new GerEmpresaModulo(DbContext);
                    // CancelaReservaBanco is compared through its text form against the
                    // description of EnumSimNao.Nao.
                    string cancelaReservaBanco = gerEmpresaModulo.ObterRegistroGerEmpresa(empresa, transaction).CancelaReservaBanco.ToString();

                    // Cancellation runs when the setting is anything other than Nao, when there
                    // are expired reservations, or when a specific veiculo was given. && binds
                    // tighter than ||, so the inner test reads (LOC and expired) or veiculo given,
                    // and LOC is already known to be true at this point.
                    if (!cancelaReservaBanco.Equals(EnumSimNao.Nao.ObterDescricao())
                        || (PossuiProdutoLOC && reservasVencidas.Any() || veiculo != string.Empty))
                    {
                        /// Faz o cancelamento das reservas também dos pedidos;
                        mVeiVeiculo.CancelarReservasVencidasVeiculos(empresa, data, transaction);
                        // Together with the call above, vehicle reservations, order reservations
                        // and pre-reservations are all cancelled with the same date and
                        // transaction.
                        mVeiVeiculo.CancelarReservasVencidasPedidosVeiculos(empresa, veiculo, data, transaction);
                        mVeiVeiculo.CancelarPreReservasVencidas(empresa, veiculo, data, transaction);

                        // Messages are sent only for the expired list read before the
                        // cancellations.
                        if (PossuiProdutoLOC && reservasVencidas.Any())
                        {
                            // Builds one group per user who held expired reservations.
                            // GravaMensagem receives the running usuario argument, the group's
                            // user key, a fixed subject and the text built for that user.
                            var VencidasUsuario = reservasVencidas.GroupBy(x => x.Usuario);
                            string mensagem = string.Empty;

                            foreach (var item in VencidasUsuario)
                            {
                                // The mensagem variable is reset for each user, so every user
                                // receives only the text built for that user.
                                mensagem = string.Empty;
                                mensagem += MontarMensagemReservasVencidas(item.ToList());
                                // The to-expire list is queried again for every user group and
                                // depends only on empresa and date, so each recipient gets the
                                // same trailing list.
                                mensagem += MontarMensagemReservasParaVencer(empresa, data, transaction);
                                GerMensagemCorreioInterno.GravaMensagem(usuario, item.Key, "Vencimento de reservas de veículos", mensagem);
                            }
                        }
                    }
                }

                // Also reached when the empresa lacks LOC, in which case nothing was done inside
                // the transaction.
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transaction);
                // Every failure is wrapped in a BeltaroException after the rollback, keeping the
                // inner message and a stack trace.
                throw new BeltaroException(e, "Ocorreu um erro ao Cancelar as reservas.", e.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Builds a fixed-width text table: a banner, a header row and one line per expired
        /// reservation. FuncoesGerais.AlinhaEsq pads the columns to 18, 18, 30, 11, 11 and 30
        /// characters. Under the VENCIMENTO and CONTRATO headings, each row writes the reservation
        /// date and its end date as dd/MM/yyyy, or empty when missing.
        /// </summary>
        public string MontarMensagemReservasVencidas(List<VeiculoReservaVencidaModel> reservasVencidas)
        {
            string detalhes = string.Empty;
            string canceladas = string.Empty;

            string mensagem = $@"----------------------------------------------------------------------- 
                 Vencimento de reservas de veículos de locações 
                 As reservas de veículos a seguir foram canceladas devido 
                 ao seu vencimento: 
";

            mensagem += $"{FuncoesGerais.AlinhaEsq("TIPO", 18)}{FuncoesGerais.AlinhaEsq("RESERVA", 18)}{FuncoesGerais.AlinhaEsq("VEÍCULO", 30)}{FuncoesGerais.AlinhaEsq("VENCIMENTO", 11)}{FuncoesGerais.AlinhaEsq("CONTRATO", 11)}{FuncoesGerais.AlinhaEsq("OBSERVAÇÃO", 30)}" + "\r\n";
            foreach (var item in reservasVencidas.ToList())
            {
                // A Tipo equal to the description of EnumTipoReserva.Propria prints the enum name
                // Propria; any other value prints Outro.
                string tipo = item.Tipo.Equals(EnumTipoReserva.Propria.ObterDescricao()) ? EnumTipoReserva.Propria.ToString() : EnumTipoReserva.Outro.ToString();
                string reserva = string.IsNullOrEmpty(item.Reserva) ? string.Empty : item.Reserva;
                string dtaReserva = item.DtaReserva != null ? item.DtaReserva.Value.ToString("dd/MM/yyyy") : string.Empty;
                string dtaFimReserva = item.DtaFimReserva != null ? item.DtaFimReserva.Value.ToString("dd/MM/yyyy") : string.Empty;
                string observacao = string.IsNullOrEmpty(item.ObservacaoReserva) ? string.Empty : item.ObservacaoReserva;
                canceladas += $"{FuncoesGerais.AlinhaEsq(tipo, 18)}{FuncoesGerais.AlinhaEsq(reserva, 18)}{FuncoesGerais.AlinhaEsq(item.Veiculo, 30)}{FuncoesGerais.AlinhaEsq(dtaReserva, 11)}{FuncoesGerais.AlinhaEsq(dtaFimReserva, 11)}{FuncoesGerais.AlinhaEsq(observacao, 30)}" + "\r\n";
            }

            detalhes += mensagem;
            detalhes += canceladas;

            return detalhes;
        }

        /// <summary>
        /// Returns an empty string when ObterListaReservaUsuario finds nothing for the empresa and
        /// date; otherwise it returns a banner, a header and one block per reservation. The
        /// optional transaction lets the read run inside the caller's transaction, as
        /// CancelarReservasVencidas does. Null reserva, veiculo and observation values become empty
        /// text before padding.
        /// </summary>
        public string MontarMensagemReservasParaVencer(int empresa, DateTime data, IDbTransaction transaction = null)
        {
            string detalhes = string.Empty;
            string reservasProcimasVencer = string.Empty;

            VeiVeiculoModulo mVeiVeiculo = new VeiVeiculoModulo(DbContext);
            var reservasVencer = mVeiVeiculo.ObterListaReservaUsuario(empresa, data, transaction);

            if (reservasVencer.Any())
            {
                string mensagemVencer = @"'-----------------------------------------------------------------------
                                                 Lista de reservas a vencer:\r\n";

                mensagemVencer += $@"{FuncoesGerais.AlinhaEsq("TIPO", 18)}
                              {FuncoesGerais.AlinhaEsq("RESERVA", 18)}
                              {FuncoesGerais.AlinhaEsq("VEÍCULO", 30)}
                              {FuncoesGerais.AlinhaEsq("VENCIMENTO", 11)}
                              {FuncoesGerais.AlinhaEsq("CONTRATO", 11)}
                              {FuncoesGerais.AlinhaEsq("OBSERVAÇÃO", 30)}\r\n";

                foreach (var item in reservasVencer)
                {
                    string reserva = string.IsNullOrEmpty(item.Reserva) ? string.Empty : item.Reserva;
                    string veiculo = string.IsNullOrEmpty(item.Veiculo) ? string.Empty : item.Veiculo;
                    string dtaReserva = item.DtaReserva != null ? item.DtaReserva.Value.ToString("dd/MM/yyyy") : string.Empty;
                    string dtaFimReserva = item.DtaFimReserva != null ? item.DtaFimReserva.Value.ToString("dd/MM/yyyy") : string.Empty;
                    string observacao = string.IsNullOrEmpty(item.ObservacaoReserva) ? string.Empty : item.ObservacaoReserva;

                    reservasProcimasVencer += $@"{FuncoesGerais.AlinhaEsq(item.Tipo.Equals(EnumTipoReserva.Propria.ObterDescricao()) ? EnumTipoReserva.Propria.ToString() : EnumTipoReserva.Outro.ToString(), 18)}
                                                                                      {FuncoesGerais.AlinhaEsq(reserva, 18)}
                                                                                      {FuncoesGerais.AlinhaEsq(veiculo, 30)}
                                                                                      {FuncoesGerais.AlinhaEsq(dtaReserva, 11)}
                                                                                      {FuncoesGerais.AlinhaEsq(dtaFimReserva, 11)}
                                                                                      {FuncoesGerais.AlinhaEsq(observacao, 30)}\r\n";
                }

                detalhes += mensagemVencer;
                detalhes += reservasProcimasVencer;
            }

            return detalhes;
        }


        /// <summary>
        /// Turns the user's function permissions, two menu permissions and a revenda parameter into
        /// visibility flags for the intermediate stock screen. The pre-reservation and reservation
        /// buttons appear only when UTILIZA_PRE_RESERVA is 'S'.
        /// </summary>
        public PermissaoCamposConsultaEstoqueIntermediarioModel ObterInputsVisiveisEstoqueIntermediario(ObterInputsEstoqueIntermediarioRequest request)
        {
            FuncoesGerais geral = new FuncoesGerais();

            PermissaoCamposConsultaEstoqueIntermediarioModel inputs = new PermissaoCamposConsultaEstoqueIntermediarioModel()
            {
                ListarValoresReferesAVenda = geral.PermissaoFuncao(request.Usuario, 222, null),
                ListarValoresReferenteAoBonus = geral.PermissaoFuncao(request.Usuario, 449, null),
                PermissaoSelregistroEmpresaRevenda = geral.PermissaoFuncao(request.Usuario, 284),
                ColunaValorCompra = geral.PermissaoFuncao(request.Usuario, 264, null),
                ColunaCustoContabil = geral.PermissaoFuncao(request.Usuario, 265, null),
                ColunaPrecoMinComercializacao = geral.PermissaoFuncao(request.Usuario, 573, null),
                ColunaPrecoRevenda = geral.PermissaoFuncao(request.Usuario, 266, null),
                ColunaBonificacao = geral.PermissaoFuncao(request.Usuario, 857, null),
                ColunaValLiquido = geral.PermissaoFuncao(request.Usuario, 932, null),


            };

            var pre_reservas = new VeiParametroModulo().ObterParametro<char>(request.Empresa, request.Revenda, "UTILIZA_PRE_RESERVA");

            inputs.ExibeBtnReservaEPreReserva = pre_reservas.Equals('S');

            // Both cost columns are switched on only with function 120; without it they keep the
            // model's defaults.
            if (geral.PermissaoFuncao(request.Usuario, 120))
            {
                inputs.ColunaCustoHist = true;
                inputs.ColunaCustoPres = true;
            }

            // Menu permissions are checked per empresa and revenda, unlike the function
            // permissions above, which depend only on the user.
            inputs.TabFichaAvaliacao = geral.PermissaoMenu(91360, request.Empresa, request.Revenda, request.Usuario);
            inputs.TabFichaSeguimento = geral.PermissaoMenu(70430, request.Empresa, request.Revenda, request.Usuario);
            // The proposal-without-vehicle button needs a positive ClienteContato; null or 0 hides
            // it.
            inputs.BotaoPropostaSemVeiculo = request.ClienteContato != null && request.ClienteContato > 0;

            // Screens opened from the contact flow are titled "Negociação"; any other origin gets
            // "Formação do Preço do Veículo".
            if (request.OrigemFluxoContato)
            {
                inputs.TituloTela = "Negociação";
            }
            else
            {
                inputs.TituloTela = "Formação do Preço do Veículo";
            }

            return inputs;
        }

        public List<VeiAgendaConsultaEstoqueIntermediario> ObterListaAgendaProcessos()
        {
            // Loads schedules registered for menu 93700 and button "btnGeraAgen", the same keys
            // GravarAgendaProcesso writes, and wraps each one in a
            // VeiAgendaConsultaEstoqueIntermediario.
            var agendaBancoDados = new GerAgendamentoBaseModulo().ObterAgendamentos(93700, null, "btnGeraAgen");
            var listaRetornar = new List<VeiAgendaConsultaEstoqueIntermediario>();

            foreach (var agenda in agendaBancoDados)
            {
                var _agenda = new VeiAgendaConsultaEstoqueIntermediario(agenda);
                listaRetornar.Add(_agenda);
            };

            return listaRetornar;
        }

        /// <summary>
        /// Stores a schedule that reruns the stock query with the saved filter, serialized as
        /// ConsultaVeiculosModel JSON, together with the message body. When an existing schedule
        /// (Contador set) has a stored button other than "btnGeraAgen", it raises a
        /// BeltaroException with status 208 carrying a yes/no dialog instead of saving. Passing
        /// forcarAlteracaoDoMetodo true skips this check, and an empty stored button never triggers
        /// it.
        /// </summary>
        public string GravarAgendaProcesso(VeiAgendaConsultaEstoqueIntermediario parametros, bool forcarAlteracaoDoMetodo)
        {
            var geracaoDeAgenda = new GerAgendamentoBaseModulo();


            // Menu, button, panel and form name identify the process the scheduler runs;
            // ObterListaAgendaProcessos looks schedules up by the same menu and button.
            GerAgendamentoModel agendaModel = new(parametros)
            {
                Menu = 93700,
                Botao = "btnGeraAgen",
                Panel = "tabFiltro",
                Formulario = "MelveLin.Veiculos.Modulos.ConsultaVeiculosModulo"
            };

            // The filter is stored as JSON and the text as the message body, both on the model
            // passed to GravaAgendamento.
            agendaModel.SetConfiguracaoJson<ConsultaVeiculosModel>(parametros.ParametrosFiltro);
            agendaModel.SetCorpoMensagem(parametros.TextoParaCorpoDaMensagem);


            if (!forcarAlteracaoDoMetodo && parametros.Contador != null)
            {
                var agenda = geracaoDeAgenda.ObterBotao(89110, parametros.Contador.Value);
                if (!string.IsNullOrEmpty(agenda) && agenda != "btnGeraAgen")
                {
                    BeltaroDialogConfirmationModel dialogoDeConfirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                        "Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?", null, null, null, null, null);
                    throw new BeltaroException("Operação necessita de confirmação", "", statusCode: 208, dialogo: dialogoDeConfirmacao);
                }
            }
            return geracaoDeAgenda.GravaAgendamento(agendaModel);
        }

        /// <summary>
        /// Builds starting values for a proposal without a vehicle. Client and origin contact come
        /// from the arguments; every other code is zero or empty, with origin "OUTROS", operation
        /// "INCLUSAO" and status "N". Nothing is read or written.
        /// </summary>
        public InicializaPropostaSemVeiculoResult InicializaPropostaSemVeiculo(int clienteContato, int contatoOrigem)
        {
            return new InicializaPropostaSemVeiculoResult()
            {
                CodCliente = clienteContato,
                ValorVeiculo = 0,
                CodOrigem = "OUTROS",
                CodVeiculo = string.Empty,
                CodPlaca = string.Empty,
                CodProposta = 0,
                CodPedido = 0,
                CodAvaliacao = 0,
                ParContato = contatoOrigem,
                CodOperacao = "INCLUSAO",
                CodStatus = "N"
            };
        }


        public int ConsultarCategoriaVeiculoModelo(int empresa, string modelo)
        {
            // Reads CATEGORIA_VEICULO for the empresa and model through bound parameters;
            // ObterScalar converts the value to int.
            string hql = $@"SELECT 
                                VM.CATEGORIA_VEICULO
                            FROM VEI_MODELO VM
                            WHERE VM.EMPRESA = :Empresa
                                AND VM.MODELO = :Modelo";

            return DbContext.ObterScalar<int>(hql, new { Empresa = empresa, Modelo = modelo });
        }
    }




}
