using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq;
using System.Reflection;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Gravação dos parâmetros pelas telas de parâmetros e de configuração do Grau de Atendimento.
    /// </summary>
    public partial class RENNOTIAParametroModulo
    {
        /// <summary>
        /// Dados iniciais da tela de parâmetros: o registro da empresa / revenda (vazio quando não
        /// cadastrado). O botão de mão de obra não considerada grava no registro existente, por isso
        /// só é habilitado quando ele existe.
        /// </summary>
        public InicializaTelaRennotiaParametrosResult InicializaTelaParametrosRENNOTIA(InicializaTelaRennotiaParametrosRequest request)
        {
            var result = new InicializaTelaRennotiaParametrosResult();

            var registro = ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel { Empresa = request.Empresa, Revenda = request.Revenda });

            if (registro != null)
            {
                result.ParametrosRennotia = registro;
            }

            result.HabilitaFuncoesTela.BtnNaoConsideraMO = registro != null;

            return result;
        }

        /// <summary>
        /// Altera o registro de parâmetros: todas as colunas do modelo, inclusive a chave, que é
        /// procurada pelos valores originais. Senhas vazias mantêm a senha gravada.
        /// </summary>
        public string AlteraRegistroRennotiaParametro(RennotiaParametroModel registro, RennotiaParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var registroUpdate = new RennotiaParametroUpdateModel(registro, identificadorRegistro);

            var campos = Colunas
                .Where(c => !(c.Key.ToUpperInvariant().Contains("SENHA") && string.IsNullOrEmpty(c.Value.GetValue(registroUpdate) as string)))
                .Select(c => $"{c.Key.ToUpperInvariant()} = :{c.Value.Name}");

            string sql = $@"UPDATE RENNOTIA_PARAMETRO
                               SET {string.Join(",\n                                   ", campos)}
                             WHERE EMPRESA = :OriginalEmpresa
                               AND REVENDA = :OriginalRevenda";

            if (DbContext.Execute(sql, registroUpdate, transaction) > 0)
            {
                return "Registro atualizado com sucesso";
            }

            return "Nenhum registro foi atualizado";
        }

        /// <summary>
        /// Lista fixa dos recursos financeiros da RENNOTIA, ordenada pela descrição (99 é "Outros").
        /// </summary>
        public static List<RecursosFinanceirosRennotiaModel> RetornaListaFixaRecursosFinanceirosRennotia()
        {
            return new List<RecursosFinanceirosRennotiaModel>
            {
                new RecursosFinanceirosRennotiaModel { Id = 7, Descricao = "Consórcio" },
                new RecursosFinanceirosRennotiaModel { Id = 9, Descricao = "Creai" },
                new RecursosFinanceirosRennotiaModel { Id = 3, Descricao = "Credito Concessionário" },
                new RecursosFinanceirosRennotiaModel { Id = 1, Descricao = "Credito Direto Consumidor (CDC)" },
                new RecursosFinanceirosRennotiaModel { Id = 6, Descricao = "Finame" },
                new RecursosFinanceirosRennotiaModel { Id = 5, Descricao = "Leasing" },
                new RecursosFinanceirosRennotiaModel { Id = 99, Descricao = "Outros" },
                new RecursosFinanceirosRennotiaModel { Id = 2, Descricao = "Recursos Próprios do Cliente" },
            };
        }

        /// <summary>
        /// Grava o intervalo escolhido na tela em todas as revendas que utilizam o Portal de Clientes
        /// (o serviço do portal usa o menor deles, RetornaIntervaloEnvioPortalClientes).
        /// </summary>
        public void AlteraIntervaloPortalClientes(int intervaloEscolhido)
        {
            DbContext.Execute(
                @"UPDATE RENNOTIA_PARAMETRO
                     SET INTEVALO_ENVIO_PORTAL_CLIENTES = :Intervalo
                   WHERE UTILIZA_PORTAL_CLIENTES = :Utiliza",
                new { Intervalo = intervaloEscolhido, Utiliza = "S" });
        }

        /// <summary>
        /// Configurações da tela de Grau de Atendimento da empresa / revenda; null quando não cadastradas
        /// </summary>
        public RennotiaParametroGrauAtendimentoModel ObterRegistroRennotiaParametroGrauAtendimento(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"SELECT P.EMPRESA Empresa,
                                  P.REVENDA Revenda,
                                  P.VP_ESTOQ_INEXISTENTE_GRAU_AT VpEstoqInexistenteGrauAt,
                                  P.VP_ESTOQ_INSUFICIENTE_GRAU_AT VpEstoqInsuficienteGrauAt,
                                  P.VP_BO_FABRICA_GRAU_AT VpBoFabricaGrauAt,
                                  P.VP_PRECO_SUPERIOR_GRAU_AT VpPrecoSuperiorGrauAt,
                                  P.VP_RESTRICAO_CREDITO_GRAU_AT VpRestricaoCreditoGrauAt,
                                  P.VP_COTACAO_GRAU_AT VpCotacaoGrauAt,
                                  P.CALCULO_MOBILIDADE_GRAU_AT CalculoMobilidadeGrauAt
                           FROM RENNOTIA_PARAMETRO P
                           WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.Obter<RennotiaParametroGrauAtendimentoModel>(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Grava as configurações da tela de Grau de Atendimento no registro de parâmetros da
        /// empresa / revenda.
        /// </summary>
        public void AlterarConfiguracaoGrauAtendimento(RennotiaParametroGrauAtendimentoModel parametros, int usuario, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE RENNOTIA_PARAMETRO
                              SET VP_ESTOQ_INEXISTENTE_GRAU_AT = :VpEstoqInexistenteGrauAt,
                                  VP_ESTOQ_INSUFICIENTE_GRAU_AT = :VpEstoqInsuficienteGrauAt,
                                  VP_BO_FABRICA_GRAU_AT = :VpBoFabricaGrauAt,
                                  VP_PRECO_SUPERIOR_GRAU_AT = :VpPrecoSuperiorGrauAt,
                                  VP_RESTRICAO_CREDITO_GRAU_AT = :VpRestricaoCreditoGrauAt,
                                  VP_COTACAO_GRAU_AT = :VpCotacaoGrauAt,
                                  CALCULO_MOBILIDADE_GRAU_AT = :CalculoMobilidadeGrauAt
                            WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            DbContext.Execute(sql, new
            {
                parametros.VpEstoqInexistenteGrauAt,
                parametros.VpEstoqInsuficienteGrauAt,
                parametros.VpBoFabricaGrauAt,
                parametros.VpPrecoSuperiorGrauAt,
                parametros.VpRestricaoCreditoGrauAt,
                parametros.VpCotacaoGrauAt,
                CalculoMobilidadeGrauAt = parametros.CalculoMobilidadeGrauAt.ToString(),
                parametros.Empresa,
                parametros.Revenda
            }, transaction);
        }
    }
}
