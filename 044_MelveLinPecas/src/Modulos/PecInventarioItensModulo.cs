/*
 * Turns an inventory report request into the flat parameter model the report integrator expects,
 * then asks the integrator to render the report named ImprimirInventarioPecas.
 * GeraImpressaoInventarioItens copies the item and vehicle sections field by field and replaces
 * null text filters with empty strings. It also reshapes the tax-code list, quotes the transaction
 * and situation lists, defaults the revenda selection to the caller's revenda and picks TXT or PDF
 * output. ObterConfiguracao works on its own and reports which of the two report value functions
 * the user holds. The module keeps no state between calls apart from the revenda module built in
 * its constructor.
 */
using System;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.BeltaroAutoIntegrador;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Classe da regra de negócio do módulo de Inventario de Peças
    /// </summary>
    public class PecInventarioItensModulo : BaseModulo
    {
        private readonly GerRevendaModulo gerRevendaModulo;

        /// <summary>
        /// Construtor simples do módulo
        /// </summary>
        public PecInventarioItensModulo() : this(null)
        {
        }
        /// <summary>
        /// Construtor do módulo
        /// </summary>
        public PecInventarioItensModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // Both constructors reach this line, because the parameterless one chains here with a
            // null context, so every instance gets this field.
            this.gerRevendaModulo = new GerRevendaModulo();
        }

        /// <inheritdoc cref="PecInventarioItensModulo.ObterConfiguracao(int, int, int)"/>
        public PecConfiguracaoRelatorioItensModel ObterConfiguracao(int empresa, int revenda, int usuario)
        {
            PecConfiguracaoRelatorioItensModel configuracao = new PecConfiguracaoRelatorioItensModel();
            // Limits the user's permissions to the two report value functions listed, so
            // FuncoesUsuario holds only those of the two that UsuariosModulo returns for this
            // user.
            configuracao.FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(usuario, new int[]
            {
                (int)SeguFuncao.AlterarValoresRelatorio,
                (int) SeguFuncao.AlterarValoresRelatorioPP7,
            });
            return configuracao;
        }
        /// <inheritdoc cref="PecInventarioItensModulo.GeraImpressaoInventarioItens(RelInventarioItensModel, bool)"/>
        public RelatorioBeltaroAutoIntegradorResponseModel GeraImpressaoInventarioItens(RelInventarioItensModel pParametros, bool geraTXT = false)
        {
            #region Populando Relatório 
            // The nested item and vehicle parameter objects get fresh instances here, before any
            // of their fields are assigned below.
            ImprimirInventarioItensModel parametrosRelatorio = new ImprimirInventarioItensModel();
            parametrosRelatorio.ParametroRelatorioItens = new ImprimirRelatorioItens();
            parametrosRelatorio.ParametroRelatorioVeiculo = new ImprimirRelatorioVeiculo();

            // Identity fields go across unchanged, and the integrator also receives the whole
            // request again through the parameters model built at the end.
            parametrosRelatorio.Empresa = pParametros.Empresa;
            parametrosRelatorio.Revenda = pParametros.Revenda;
            parametrosRelatorio.Usuario = pParametros.Usuario;
            // The processing date is the server's local time at the moment of the call, not a date
            // taken from the request.
            parametrosRelatorio.DataProcessamentoDT = DateTime.Now;
            // From here on pParametros.ParametroRelatorioItens is read directly, so a request
            // without the item section fails with a NullReferenceException;
            // ParametroRelatorioVeiculo further down is read the same way.
            parametrosRelatorio.ParametroRelatorioItens.DataInventario = pParametros.ParametroRelatorioItens.DataInventario;
            parametrosRelatorio.ParametroRelatorioItens.InvDataPassada = pParametros.ParametroRelatorioItens.InvDataPassada;
            parametrosRelatorio.ParametroRelatorioItens.DataSaldoInicial = pParametros.ParametroRelatorioItens.DataSaldoInicial;

            // A missing tax-code filter becomes an empty string so the report receives text rather
            // than null.
            if (pParametros.ParametroRelatorioItens.CodTributa == null)
            {
                parametrosRelatorio.ParametroRelatorioItens.CodTributa = "";
            }
            else
            {
                // Wraps every comma-separated code in brackets, then separates the codes with
                // spaces and adds a trailing space: "1,2,3" becomes "[1],[2],[3]" and then "[1]
                // [2] [3] ". A single code "5" becomes "[5] ", and an empty string becomes "[] ".
                string idTrb = ("[" + pParametros.ParametroRelatorioItens.CodTributa.Replace(",", "],[") + "]").Replace(",", " ") + " ";
                parametrosRelatorio.ParametroRelatorioItens.CodTributa = idTrb;
            }



            // Unlike the tax codes, the fiscal classes, item ranges and group are passed through
            // as written, and only null is turned into an empty string.
            if (pParametros.ParametroRelatorioItens.ClassFiscaisPecas == null)
            {
                parametrosRelatorio.ParametroRelatorioItens.ClassFiscaisPecas = "";
            }
            else
            {
                parametrosRelatorio.ParametroRelatorioItens.ClassFiscaisPecas = pParametros.ParametroRelatorioItens.ClassFiscaisPecas;
            }
            if (pParametros.ParametroRelatorioItens.IntervaloPItem == null)
            {
                parametrosRelatorio.ParametroRelatorioItens.IntervaloPItem = "";
            }
            else
            {
                parametrosRelatorio.ParametroRelatorioItens.IntervaloPItem = pParametros.ParametroRelatorioItens.IntervaloPItem;
            }

            if (pParametros.ParametroRelatorioItens.IntervaloUItem == null)
            {
                parametrosRelatorio.ParametroRelatorioItens.IntervaloUItem = "";
            }
            else
            {
                parametrosRelatorio.ParametroRelatorioItens.IntervaloUItem = pParametros.ParametroRelatorioItens.IntervaloUItem;
            }
            parametrosRelatorio.ParametroRelatorioItens.SomenteEmpresaLogado = pParametros.ParametroRelatorioItens.SomenteEmpresaLogado;

            if (pParametros.ParametroRelatorioItens.SelecionarGrupo == null)
            {
                parametrosRelatorio.ParametroRelatorioItens.SelecionarGrupo = "";
            }
            else
            {
                parametrosRelatorio.ParametroRelatorioItens.SelecionarGrupo = pParametros.ParametroRelatorioItens.SelecionarGrupo;
            }
            parametrosRelatorio.ParametroRelatorioItens.CodigoTributacaoEs = pParametros.ParametroRelatorioItens.CodigoTributacaoEs;
            parametrosRelatorio.ParametroRelatorioItens.SubtrairQtdeOrcada = pParametros.ParametroRelatorioItens.SubtrairQtdeOrcada;
            parametrosRelatorio.ParametroRelatorioItens.ImprimeValAcumulados = pParametros.ParametroRelatorioItens.ImprimeValAcumulados;


            // Without an explicit revenda selection the report is limited to the caller's own
            // revenda, so Revenda 3 gives "3"; a selection string that is given is kept as
            // written.
            if (pParametros.ParametroRelatorioItens.SelecionarRevenda == null)
            {
                parametrosRelatorio.ParametroRelatorioItens.SelecionarRevenda = pParametros.Revenda.ToString();
            }
            else
            {
                parametrosRelatorio.ParametroRelatorioItens.SelecionarRevenda = pParametros.ParametroRelatorioItens.SelecionarRevenda;
            }
            // The model, definitive-print, third-party, fulfillment, revenda break and replacement
            // cost options are copied unchanged.
            parametrosRelatorio.ParametroRelatorioItens.ModeloP7 = pParametros.ParametroRelatorioItens.ModeloP7;
            parametrosRelatorio.ParametroRelatorioItens.Modelo7 = pParametros.ParametroRelatorioItens.Modelo7;
            parametrosRelatorio.ParametroRelatorioItens.ImpDefinitiva = pParametros.ParametroRelatorioItens.ImpDefinitiva;
            parametrosRelatorio.ParametroRelatorioItens.ImprimeTerceiros = pParametros.ParametroRelatorioItens.ImprimeTerceiros;
            parametrosRelatorio.ParametroRelatorioItens.AcumulaPertenceTerceiros = pParametros.ParametroRelatorioItens.AcumulaPertenceTerceiros;
            parametrosRelatorio.ParametroRelatorioItens.ImprimeFulfillment = pParametros.ParametroRelatorioItens.ImprimeFulfillment;
            parametrosRelatorio.ParametroRelatorioItens.AcumulaFulfillment = pParametros.ParametroRelatorioItens.AcumulaFulfillment;
            parametrosRelatorio.ParametroRelatorioItens.ConsideraTransfTerceiros = pParametros.ParametroRelatorioItens.ConsideraTransfTerceiros;
            parametrosRelatorio.ParametroRelatorioItens.QuebrarRevenda = pParametros.ParametroRelatorioItens.QuebrarRevenda;
            parametrosRelatorio.ParametroRelatorioItens.UtilizaCustoReposicao = pParametros.ParametroRelatorioItens.UtilizaCustoReposicao;
            // The output format travels in NomeArquivoTexto: "TXT" when geraTXT is true, otherwise
            // "PDF", which is also what the caller gets by omitting the flag.
            if (geraTXT)
            {
                parametrosRelatorio.ParametroRelatorioItens.NomeArquivoTexto = "TXT";
            }
            else
            {
                parametrosRelatorio.ParametroRelatorioItens.NomeArquivoTexto = "PDF";
            }









            // The vehicle section starts here and is filled whatever the ImprimirVeiculos value
            // is, because that value is only copied.
            parametrosRelatorio.ParametroRelatorioVeiculo.ImprimirVeiculos = pParametros.ParametroRelatorioVeiculo.ImprimirVeiculos;

            if (pParametros.ParametroRelatorioVeiculo.SelecionaTipoTransacao == null)
            {
                parametrosRelatorio.ParametroRelatorioVeiculo.SelecionaTipoTransacao = "";
            }
            else
            {
                // Turns a comma-separated list into a quoted one after doubling any single quote
                // inside a value: A,B becomes 'A','B', and O'X becomes 'O''X'. The doubling has to
                // come before the comma replacement, or the quotes added around each item would be
                // doubled too.
                string tipotrans = "'" + pParametros.ParametroRelatorioVeiculo.SelecionaTipoTransacao.Replace("'", "''").Replace(",", "','") + "'";
                parametrosRelatorio.ParametroRelatorioVeiculo.SelecionaTipoTransacao = tipotrans;
            }
            if (pParametros.ParametroRelatorioVeiculo.TransacaoPoderTerceiros == null)
            {
                parametrosRelatorio.ParametroRelatorioVeiculo.TransacaoPoderTerceiros = "";
            }
            else
            {
                // Uses the same quoting as the transaction types, and the third-party and
                // situation lists below are quoted the same way.
                string poderterceiros = "'" + pParametros.ParametroRelatorioVeiculo.TransacaoPoderTerceiros.Replace("'", "''").Replace(",", "','") + "'";
                parametrosRelatorio.ParametroRelatorioVeiculo.TransacaoPoderTerceiros = poderterceiros;
            }
            if (pParametros.ParametroRelatorioVeiculo.TransacaoTerceiros == null)
            {
                parametrosRelatorio.ParametroRelatorioVeiculo.TransacaoTerceiros = "";
            }
            else
            {
                string terceiros = "'" + pParametros.ParametroRelatorioVeiculo.TransacaoTerceiros.Replace("'", "''").Replace(",", "','") + "'";
                parametrosRelatorio.ParametroRelatorioVeiculo.TransacaoTerceiros = terceiros;
            }
            if (pParametros.ParametroRelatorioVeiculo.Situacoes == null)
            {
                parametrosRelatorio.ParametroRelatorioVeiculo.Situacoes = "";
            }
            else
            {
                string situacoes = "'" + pParametros.ParametroRelatorioVeiculo.Situacoes.Replace("'", "''").Replace(",", "','") + "'";
                parametrosRelatorio.ParametroRelatorioVeiculo.Situacoes = situacoes;
            }
            // The vehicle category is not quoted like the three lists above; only a null value is
            // replaced by an empty string.
            if (pParametros.ParametroRelatorioVeiculo.CategoriaVeiculo == null)
            {
                parametrosRelatorio.ParametroRelatorioVeiculo.CategoriaVeiculo = "";
            }
            else
            {
                parametrosRelatorio.ParametroRelatorioVeiculo.CategoriaVeiculo = pParametros.ParametroRelatorioVeiculo.CategoriaVeiculo;
            }
            // The remaining vehicle options are plain copies.
            parametrosRelatorio.ParametroRelatorioVeiculo.TipoVeiculo = pParametros.ParametroRelatorioVeiculo.TipoVeiculo;
            parametrosRelatorio.ParametroRelatorioVeiculo.SelecionarPor = pParametros.ParametroRelatorioVeiculo.SelecionarPor;
            parametrosRelatorio.ParametroRelatorioVeiculo.ImprimirNotaEntrada = pParametros.ParametroRelatorioVeiculo.ImprimirNotaEntrada;
            parametrosRelatorio.ParametroRelatorioVeiculo.ImprimirDataEntrada = pParametros.ParametroRelatorioVeiculo.ImprimirDataEntrada;
            parametrosRelatorio.ParametroRelatorioVeiculo.ImprimirSituacaoPagar = pParametros.ParametroRelatorioVeiculo.ImprimirSituacaoPagar;
            parametrosRelatorio.ParametroRelatorioVeiculo.ImprimirIdentificacao = pParametros.ParametroRelatorioVeiculo.ImprimirIdentificacao;
            parametrosRelatorio.ParametroRelatorioVeiculo.ImprimeTerceirosVeiculo = pParametros.ParametroRelatorioVeiculo.ImprimeTerceirosVeiculo;

            #endregion
            // Hands both the original request and the built parameters to the integrator under the
            // report name ImprimirInventarioPecas, and returns its response unchanged.
            return BeltaroAutoIntegradorRequestModulo.GerarRelatorio(new RelatorioBeltaroAutoIntegradorParametrosModel(pParametros)
            {
                Relatorio = "ImprimirInventarioPecas",
                Parametros = parametrosRelatorio,
            });
        }




    }
}
