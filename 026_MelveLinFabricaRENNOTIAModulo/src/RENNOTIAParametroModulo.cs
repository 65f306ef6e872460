using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq;
using System.Reflection;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Parâmetros da RENNOTIA por empresa / revenda (tabela RENNOTIA_PARAMETRO): diretórios dos
    /// arquivos trocados com a fábrica, contadores dos arquivos de transmissão e do CIG e as URLs
    /// das APIs de integração.
    /// </summary>
    public partial class RENNOTIAParametroModulo : BaseModulo
    {
        /// <summary>
        /// Colunas da tabela, com a propriedade do modelo que recebe cada uma (atributo Column)
        /// </summary>
        private static readonly Dictionary<string, PropertyInfo> Colunas = typeof(RennotiaParametroModel)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Select(p => new { Propriedade = p, Coluna = p.GetCustomAttribute<ColumnAttribute>()?.Name })
            .Where(p => !string.IsNullOrWhiteSpace(p.Coluna))
            .GroupBy(p => p.Coluna, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First().Propriedade, StringComparer.OrdinalIgnoreCase);

        public RENNOTIAParametroModulo() { }

        public RENNOTIAParametroModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        private static string SqlParametro(string whereClause)
        {
            var campos = string.Join(",\n                    ", Colunas.Select(c => $"P.{c.Key.ToUpperInvariant()} {c.Value.Name}"));

            return $@"SELECT {campos}
                  FROM RENNOTIA_PARAMETRO P
                  {whereClause}";
        }

        /// <summary>
        /// Registro de parâmetros da empresa / revenda; null quando não cadastrado
        /// </summary>
        public RennotiaParametroModel ObterRegistroRennotiaParametro(RennotiaParametroBaseModel chave, IDbTransaction transaction = null)
        {
            return DbContext.Obter<RennotiaParametroModel>(
                SqlParametro("WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda"),
                new { chave.Empresa, chave.Revenda },
                transaction);
        }

        /// <summary>
        /// Parâmetros das revendas que integram com o Portal de Clientes
        /// </summary>
        public List<RennotiaParametroModel> ObterListaRennotiaParametroUtilizaPortalClientes()
        {
            return DbContext.ObterLista<RennotiaParametroModel>(
                SqlParametro("WHERE P.UTILIZA_PORTAL_CLIENTES = :Utiliza"),
                new { Utiliza = "S" });
        }

        /// <summary>
        /// Minutos entre dois envios ao Portal de Clientes: o menor INTEVALO_ENVIO_PORTAL_CLIENTES
        /// positivo das revendas que utilizam o portal; 5 quando nenhuma o define.
        /// </summary>
        public int RetornaIntervaloEnvioPortalClientes()
        {
            var intervalo = DbContext.ExecuteScalar<int?>(
                @"SELECT MIN(P.INTEVALO_ENVIO_PORTAL_CLIENTES)
                    FROM RENNOTIA_PARAMETRO P
                   WHERE P.UTILIZA_PORTAL_CLIENTES = :Utiliza
                     AND P.INTEVALO_ENVIO_PORTAL_CLIENTES > 0",
                new { Utiliza = "S" });

            return intervalo.HasValue && intervalo.Value > 0 ? intervalo.Value : 5;
        }

        /// <summary>
        /// Valor de uma coluna de RENNOTIA_PARAMETRO. Só aceita as colunas do modelo de parâmetros.
        /// </summary>
        public T BuscaAtributoParametroRENNOTIA<T>(int empresa, int revenda, string atributo, IDbTransaction transaction = null)
        {
            if (string.IsNullOrWhiteSpace(atributo) || !Colunas.ContainsKey(atributo.Trim()))
            {
                throw new BeltaroParametrosRequestInvalidos($"Atributo '{atributo}' não existe nos parâmetros da RENNOTIA.");
            }

            string sql = $"SELECT P.{atributo.Trim().ToUpperInvariant()} FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.ExecuteScalar<T>(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Soma um ao número do próximo CIG (Certificado de Início de Garantia)
        /// </summary>
        public void AtualizarContadorNumeroCIG(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE RENNOTIA_PARAMETRO
                           SET NUMERO_CIG = COALESCE(NUMERO_CIG, 0) + 1
                           WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// A revenda integra com o XEntry (UTILIZA_XENTRY = 'S')
        /// </summary>
        public bool UtilizaXentry(int empresa, int revenda)
        {
            var utiliza = BuscaAtributoParametroRENNOTIA<string>(empresa, revenda, "UTILIZA_XENTRY");

            return string.Equals(utiliza?.Trim(), "S", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// O usuário está na lista USUARIO_PERMISSAO_XENTRY da revenda, gravada com os códigos entre aspas
        /// ('12','345'); lista vazia ou ausente: nenhum usuário tem a permissão.
        /// </summary>
        public bool UsuarioTemPermissaoXentry(int empresa, int revenda, int usuario)
        {
            var usuariosComPermissao = BuscaAtributoParametroRENNOTIA<string>(empresa, revenda, "USUARIO_PERMISSAO_XENTRY");

            return !string.IsNullOrEmpty(usuariosComPermissao) && usuariosComPermissao.Contains($"'{usuario}'");
        }

        public string ObterDiretorioEntrada(int empresa, int revenda)
        {
            return ObterDiretorio(empresa, revenda, "DIR_ARQ_ENTRADA");
        }

        public string ObterDiretorioSaida(int empresa, int revenda)
        {
            return ObterDiretorio(empresa, revenda, "DIR_ARQ_SAIDA");
        }

        private string ObterDiretorio(int empresa, int revenda, string coluna)
        {
            var diretorio = BuscaAtributoParametroRENNOTIA<string>(empresa, revenda, coluna);

            if (string.IsNullOrWhiteSpace(diretorio))
            {
                throw new BeltaroParametrosRequestInvalidos($"Diretório ({coluna}) não definido. Acesse Fábrica RENNOTIA => Parâmetros.");
            }

            return diretorio.Trim();
        }

        /// <summary>
        /// Nome do próximo arquivo de transmissão: prefixo (3 posições) + contador (5 dígitos).
        /// Com atualiza = true o contador avança (volta a 1 depois de 99999, limite da coluna).
        /// </summary>
        public string ProximoNomeArquivo(int empresa, int revenda, bool atualiza, bool incluirExtensao = false)
        {
            var parametro = ObterParametroObrigatorio(empresa, revenda);

            var nomeArquivo = MontaNomeArquivo(parametro.PrefixoArquivo, parametro.ContadorArquivo, incluirExtensao);

            if (atualiza)
            {
                string sql = @"UPDATE RENNOTIA_PARAMETRO
                               SET CONTADOR_ARQUIVO = :Contador
                               WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

                DbContext.Execute(sql, new { Contador = ProximoContador(parametro.ContadorArquivo, 99999), Empresa = empresa, Revenda = revenda });
            }

            return nomeArquivo;
        }

        /// <summary>
        /// Nome do próximo arquivo de garantia Vega: código de concessão Vega (5) + "VEGA_" e o
        /// número do arquivo com 8 dígitos a partir da posição 10, seguido de ".TXT".
        /// </summary>
        public string ProximoNomeArquivoVega(int empresa, int revenda, bool atualiza)
        {
            var parametro = ObterParametroObrigatorio(empresa, revenda);

            var nomeArquivo = MontaNomeArquivoVega(parametro.CodigoConcessaoVega, parametro.ContadorArquivoVega ?? 1);

            if (atualiza)
            {
                string sql = @"UPDATE RENNOTIA_PARAMETRO
                               SET CONTADOR_ARQUIVO_VEGA = :Contador,
                                   DATA_ULTIMA_GERACAO_VEGA = :Data
                               WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

                DbContext.Execute(sql, new { Contador = ProximoContador(parametro.ContadorArquivoVega ?? 1, 99999999), Data = DateTime.Now, Empresa = empresa, Revenda = revenda });
            }

            return nomeArquivo;
        }

        public static string MontaNomeArquivo(string prefixo, int contador, bool incluirExtensao = false)
        {
            return $"{(prefixo ?? string.Empty).Trim()}{contador:D5}{(incluirExtensao ? ".TXT" : string.Empty)}";
        }

        public static string MontaNomeArquivoVega(string codigoConcessaoVega, int contador)
        {
            return $"{(codigoConcessaoVega ?? string.Empty).Trim().PadLeft(5, '0')}VEGA_{contador:D8}.TXT";
        }

        public static int ProximoContador(int contadorAtual, int limite)
        {
            return contadorAtual >= limite || contadorAtual < 1 ? 1 : contadorAtual + 1;
        }

        private RennotiaParametroModel ObterParametroObrigatorio(int empresa, int revenda)
        {
            var parametro = ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel { Empresa = empresa, Revenda = revenda });

            if (parametro == null)
            {
                throw new BeltaroParametrosRequestInvalidos($"Parâmetros da RENNOTIA não cadastrados para a empresa {empresa} / revenda {revenda}. Acesse Fábrica RENNOTIA => Parâmetros.");
            }

            return parametro;
        }

        public string ObterUrlProposta(int empresa, int revenda)
        {
            return BuscaAtributoParametroRENNOTIA<string>(empresa, revenda, "URL_PROPOSTA");
        }

        public string RetornaURLXentry(int empresa, int revenda)
        {
            return BuscaAtributoParametroRENNOTIA<string>(empresa, revenda, "URL_PORTAL_XENTRY");
        }

        public string ObterUrlStatusPropostaVeiculo(int empresa, int revenda)
        {
            return BuscaAtributoParametroRENNOTIA<string>(empresa, revenda, "URL_STATUS_PROPOSTA");
        }

        public string ObterUrlPropostaVeiculo(RennotiaParametroAgendamentoPropostaVeiculoModel request)
        {
            return BuscaAtributoParametroRENNOTIA<string>(request.Empresa, request.Revenda, "URL_PROPOSTA_VEICULO");
        }

        public string ObterUrlAplicacaoCigPost(RennotiaParametroAgendamentoAplicacaoCigPostModel request)
        {
            return BuscaAtributoParametroRENNOTIA<string>(request.Empresa, request.Revenda, "URL_APLICACAO_CIG_POST");
        }

        /// <summary>
        /// URL de envio das visitas
        /// </summary>
        public RennotiaParametroModel ObterParametrosVisitas(int empresa, int revenda)
        {
            string sql = @"SELECT P.EMPRESA Empresa, P.REVENDA Revenda, P.URL_VISITAS UrlVisitas
                           FROM RENNOTIA_PARAMETRO P
                           WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.Obter<RennotiaParametroModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// URLs de envio dos cadastros de clientes e dados relacionados
        /// </summary>
        public RennotiaParametroModel ObterParametrosClientes(int empresa, int revenda)
        {
            string sql = @"SELECT P.EMPRESA Empresa,
                                  P.REVENDA Revenda,
                                  P.URL_CADASTRO_CLIENTE UrlCadastroCliente,
                                  P.URL_CONTATOS_CLIENTES UrlContatosClientes,
                                  P.URL_CADASTRO_DADOS_RECEITA UrlCadastroDadosReceita,
                                  P.URL_CNAE_SECUNDARIO UrlCnaeSecundario,
                                  P.URL_QUADRO_SOCIETARIO UrlQuadroSocietario,
                                  P.URL_CADASTRO_GRUPO_EMPRESARIAL UrlCadastroGrupoEmpresarial
                           FROM RENNOTIA_PARAMETRO P
                           WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.Obter<RennotiaParametroModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// URL e início do envio de oportunidades; null quando um dos dois não está definido
        /// </summary>
        public RennotiaParametroModel ObterParametrosEnvioOportunidades(int empresa, int revenda)
        {
            string sql = @"SELECT P.EMPRESA Empresa,
                                  P.REVENDA Revenda,
                                  P.URL_ENVIO_OPORTUNIDADES UrlEnvioOportunidades,
                                  P.INICIO_ENVIO_OPORTUNIDADES InicioEnvioOportunidades
                           FROM RENNOTIA_PARAMETRO P
                           WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda
                             AND P.URL_ENVIO_OPORTUNIDADES IS NOT NULL
                             AND P.INICIO_ENVIO_OPORTUNIDADES IS NOT NULL";

            return DbContext.Obter<RennotiaParametroModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Dias entre contatos de cada classe de cliente RENNOTIA salvos para a tela do tipo informado
        /// </summary>
        public RennotiaParametroClassificacaoCliente ObterClassificacaoCliente(int empresa, int revenda, RennotiaParametroClassificacaoCliente.TipoClassificacaoCliente tipo)
        {
            string sql = @"SELECT C.EMPRESA Empresa,
                                  C.REVENDA Revenda,
                                  C.TIPO Tipo,
                                  C.CLIENTE_TOP ClienteTop,
                                  C.CLIENTE_ATIVO ClienteAtivo,
                                  C.CLIENTE_BAIXA_ATIVIDADE ClienteBaixaAtividade
                           FROM RENNOTIA_PARAMETRO_CLASSIF_CLIENTE C
                           WHERE C.EMPRESA = :Empresa AND C.REVENDA = :Revenda AND C.TIPO = :Tipo";

            return DbContext.Obter<RennotiaParametroClassificacaoCliente>(sql, new { Empresa = empresa, Revenda = revenda, Tipo = (int)tipo });
        }
    }
}
