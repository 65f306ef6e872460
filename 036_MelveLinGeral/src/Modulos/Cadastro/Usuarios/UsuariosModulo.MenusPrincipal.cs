/*
 * Builds the menu entries of the "MelveLinPrincipal" group for UsuariosModulo, pairing each
 * numeric code with a route string. A fixed block of entries is created first. Groups of entries
 * are then appended one after another when instance members such as marcaSelrozo, Coaf or
 * chaveUber are true, and a final group is appended with no condition. The method only reads those
 * members and the result of projetoP718Ativo; it never assigns them. Entries are only ever
 * appended, so the returned list keeps the order in which the code adds them: base entries first,
 * flagged groups next, the unconditional tail last, with nothing sorted or deduplicated.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : BaseModulo
    {
        /// <summary>
        /// Creates a new List&lt;MenuUsuario&gt; on every call, so a caller that adds, removes or
        /// reorders entries does not affect a list returned by another call. The result is built in
        /// three stages: the collection initializer, then one if-block per flag that appends its
        /// group, then nine Add calls with no condition. Each flag is read at most once per call,
        /// so a flag that changes later affects the next list built, not lists already returned.
        /// With every flag false, the list holds the base entries plus the nine tail entries. With
        /// every flag true, CoafWebService included, 32 more entries come before the tail.
        /// </summary>
        private List<MenuUsuario> MenusMelveLinPrincipal()
        {
            // Every entry follows the same pattern: a numeric code, two empty strings, a route and
            // the group "MelveLinPrincipal". A route is not unique here. "historico-cliente" is
            // listed under both 52200 and 20080, and "kit-itens" under both 89080 and 70925. So
            // anything that looks up a menu by its route alone can match more than one entry. Some
            // routes carry a section prefix such as "crm/" or "oficina/", and others do not. Each
            // string is used exactly as written.
            var lista = new List<MenuUsuario>()
{
 new MenuUsuario("93700", "", "", "consulta-estoque-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("93150", "", "", "custo-veiculo", "MelveLinPrincipal"), 
 new MenuUsuario("91110", "", "", "aprovacao-gerencial-propostas", "MelveLinPrincipal"), 
 new MenuUsuario("15150", "", "", "manutencao-usuario", "MelveLinPrincipal"), 
 new MenuUsuario("91360", "", "", "ficha-de-avaliacao-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("70780", "", "", "manutencao-ordem-de-servico", "MelveLinPrincipal"), 
 new MenuUsuario("99025", "", "", "categoria-veiculo", "MelveLinPrincipal"), 
 new MenuUsuario("15030", "", "", "codigo-tributacao", "MelveLinPrincipal"), 
 new MenuUsuario("30805", "", "", "categoria-contabil", "MelveLinPrincipal"), 
 new MenuUsuario("15120", "", "", "observacao-padrao", "MelveLinPrincipal"), 
 new MenuUsuario("15380", "", "", "termo-padrao", "MelveLinPrincipal"), 
 new MenuUsuario("18061", "", "", "consulta-gerencial", "MelveLinPrincipal"), 
 new MenuUsuario("15151", "", "", "alterar-senha", "MelveLinPrincipal"), 
 new MenuUsuario("15175", "", "", "manutencao-webservices", "MelveLinPrincipal"), 
 new MenuUsuario("99078", "", "", "manutencao-localizacao-veiculo", "MelveLinPrincipal"), 
 new MenuUsuario("15200", "", "", "configuracao-cheques", "MelveLinPrincipal"), 
 new MenuUsuario("71415", "", "", "categoria-servico", "MelveLinPrincipal"), 
 new MenuUsuario("20600", "", "", "responde-questionario", "MelveLinPrincipal"), 
 new MenuUsuario("71437", "", "", "expediente-mecanico", "MelveLinPrincipal"), 
 new MenuUsuario("99030", "", "", "cadastro-cores", "MelveLinPrincipal"), 
 new MenuUsuario("15060", "", "", "manutencao-estados", "MelveLinPrincipal"), 
 new MenuUsuario("99027", "", "", "manutencao-despesas-f&i", "MelveLinPrincipal"), 
 new MenuUsuario("99070", "", "", "manutencao-itensCheckList", "MelveLinPrincipal"), 
 new MenuUsuario("99055", "", "", "manutencao-grupo-familias", "MelveLinPrincipal"), 
 new MenuUsuario("99090", "", "", "manutencao-opcionais", "MelveLinPrincipal"), 
 new MenuUsuario("99092", "", "", "conteudo-opcionais", "MelveLinPrincipal"), 
 new MenuUsuario("20975", "", "", "status-contato", "MelveLinPrincipal"), 
 new MenuUsuario("99100", "", "", "manutencao-pacotes", "MelveLinPrincipal"), 
 new MenuUsuario("60720", "", "", "manutencao-caixa", "MelveLinPrincipal"), 
 new MenuUsuario("15165", "", "", "modelos-livros-fiscais", "MelveLinPrincipal"), 
 new MenuUsuario("71510", "", "", "parametros-cdt", "MelveLinPrincipal"), 
 new MenuUsuario("15065", "", "", "insc-estadual-subs-tributaria", "MelveLinPrincipal"), 
 new MenuUsuario("20995", "", "", "tipos-atendimento", "MelveLinPrincipal"), 
 new MenuUsuario("20996", "", "", "tipos-trafego", "MelveLinPrincipal"), 
 new MenuUsuario("15160", "", "", "duplicacao-cadastros", "MelveLinPrincipal"), 
 new MenuUsuario("20942", "", "", "manutencao-passatempos", "MelveLinPrincipal"), 
 new MenuUsuario("20916", "", "", "canal-acesso", "MelveLinPrincipal"), 
 new MenuUsuario("20920", "", "", "formas-contato", "MelveLinPrincipal"), 
 new MenuUsuario("99121", "", "", "filtros-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("15180", "", "", "limpeza-registros", "MelveLinPrincipal"), 
 new MenuUsuario("20924", "", "", "grupo-geracao-grafico-eis", "MelveLinPrincipal"), 
 new MenuUsuario("99110", "", "", "tipos-situacao", "MelveLinPrincipal"), 
 new MenuUsuario("20910", "", "", "cartas-mala-direta", "MelveLinPrincipal"), 
 new MenuUsuario("15185", "", "", "dados-paf-ecf", "MelveLinPrincipal"), 
 new MenuUsuario("20980", "", "", "tipos-contato", "MelveLinPrincipal"), 
 new MenuUsuario("89090", "", "", "local-atendimento", "MelveLinPrincipal"), 
 new MenuUsuario("89030", "", "", "formula-precos", "MelveLinPrincipal"), 
 new MenuUsuario("30845", "", "", "historico-complementar", "MelveLinPrincipal"), 
 new MenuUsuario("30840", "", "", "historico-padrao", "MelveLinPrincipal"), 
 new MenuUsuario("20917", "", "", "campanhas", "MelveLinPrincipal"), 
 new MenuUsuario("71030", "", "", "lancamento-cdt", "MelveLinPrincipal"), 
 new MenuUsuario("20971", "", "", "servicos-periodicos", "MelveLinPrincipal"), 
 new MenuUsuario("30830", "", "", "divisoes-contabeis", "MelveLinPrincipal"), 
 new MenuUsuario("20946", "", "", "prazos-compra", "MelveLinPrincipal"), 
 new MenuUsuario("15115", "", "", "manutencao-numeradores", "MelveLinPrincipal"), 
 new MenuUsuario("30810", "", "", "centro-custo", "MelveLinPrincipal"), 
 new MenuUsuario("20915", "", "", "categorias-interesse", "MelveLinPrincipal"), 
 new MenuUsuario("20965", "", "", "ramo-atividade", "MelveLinPrincipal"), 
 new MenuUsuario("20930", "", "", "multipla-escolha", "MelveLinPrincipal"), 
 new MenuUsuario("20925", "", "", "lista-eventos", "MelveLinPrincipal"), 
 new MenuUsuario("89040", "", "", "grupo-desconto", "MelveLinPrincipal"), 
 new MenuUsuario("60250", "", "", "pay-hub", "MelveLinPrincipal"), 
 new MenuUsuario("89157", "", "", "arredondamento-markup", "MelveLinPrincipal"), 
 new MenuUsuario("20973", "", "", "painel-atendimento", "MelveLinPrincipal"), 
 new MenuUsuario("99112", "", "", "tipos-reserva", "MelveLinPrincipal"), 
 new MenuUsuario("89010", "", "", "categoria-itens", "MelveLinPrincipal"), 
 new MenuUsuario("89015", "", "", "sub-categoria-itens", "MelveLinPrincipal"), 
 new MenuUsuario("89155", "", "", "reajustes-preco-markup", "MelveLinPrincipal"), 
 new MenuUsuario("71420", "", "", "especialidades", "MelveLinPrincipal"), 
 new MenuUsuario("89020", "", "", "demanda", "MelveLinPrincipal"), 
 new MenuUsuario("89140", "", "", "unidades-medida", "MelveLinPrincipal"), 
 new MenuUsuario("89095", "", "", "lotes-economicos", "MelveLinPrincipal"), 
 new MenuUsuario("30860", "", "", "rateios", "MelveLinPrincipal"), 
 new MenuUsuario("71465", "", "", "secoes-oficina", "MelveLinPrincipal"), 
 new MenuUsuario("60740", "", "", "grupos-bancarios", "MelveLinPrincipal"), 
 new MenuUsuario("60750", "", "", "indice-financeiro", "MelveLinPrincipal"), 
 new MenuUsuario("60710", "", "", "bancos", "MelveLinPrincipal"), 
 new MenuUsuario("89106", "", "", "modelos-consumo", "MelveLinPrincipal"), 
 new MenuUsuario("99050", "", "", "manutencao-familias", "MelveLinPrincipal"), 
 new MenuUsuario("60199", "", "", "conciliacao-extrato-bancario", "MelveLinPrincipal"), 
 new MenuUsuario("71468", "", "", "cadastro-seguimento", "MelveLinPrincipal"), 
 new MenuUsuario("58250", "", "", "fonte-fornecedora", "MelveLinPrincipal"), 
 new MenuUsuario("30820", "", "", "manutencao-contas-contabeis", "MelveLinPrincipal"), 
 new MenuUsuario("20950", "", "", "manutencao-questoes", "MelveLinPrincipal"), 
 new MenuUsuario("71443", "", "", "manutencao-localizacao-problema", "MelveLinPrincipal"), 
 new MenuUsuario("71463", "", "", "recall", "MelveLinPrincipal"), 
 new MenuUsuario("89050", "", "", "grupos-itens", "MelveLinPrincipal"), 
 new MenuUsuario("52300", "", "", "contatos-frente-caixa", "MelveLinPrincipal"), 
 new MenuUsuario("89170", "", "", "embalagem", "MelveLinPrincipal"), 
 new MenuUsuario("89125", "", "", "tabela-precos", "MelveLinPrincipal"), 
 new MenuUsuario("89104", "", "", "modelos-reposicao", "MelveLinPrincipal"), 
 new MenuUsuario("89150", "", "", "zonas-impressao", "MelveLinPrincipal"), 
 new MenuUsuario("71475", "", "", "tipos-servico", "MelveLinPrincipal"), 
 new MenuUsuario("71479", "", "", "tipo-uso-veiculo", "MelveLinPrincipal"), 
 new MenuUsuario("60790", "", "", "transacoes-bancarias", "MelveLinPrincipal"), 
 new MenuUsuario("71436", "", "", "horarios-recepcao", "MelveLinPrincipal"), 
 new MenuUsuario("71455", "", "", "modelo-veiculos-servico", "MelveLinPrincipal"), 
 new MenuUsuario("58546", "", "", "fat-cadastro-pos", "MelveLinPrincipal"), 
 new MenuUsuario("15020", "", "", "codigo-fiscal-operacao", "MelveLinPrincipal"), 
 new MenuUsuario("89180", "", "", "previsao-entrega-pedidos", "MelveLinPrincipal"), 
 new MenuUsuario("58177", "", "", "codigo-municipios", "MelveLinPrincipal"), 
 new MenuUsuario("71430", "", "", "equipes-mecanicos", "MelveLinPrincipal"), 
 new MenuUsuario("71472", "", "", "check-list", "MelveLinPrincipal"), 
 new MenuUsuario("58500", "", "", "vias-transporte", "MelveLinPrincipal"), 
 new MenuUsuario("70562", "", "", "defeitos", "MelveLinPrincipal"), 
 new MenuUsuario("89105", "", "", "modelos-reposicao-marca-modelo", "MelveLinPrincipal"), 
 new MenuUsuario("15192", "", "", "segmentos-ncm", "MelveLinPrincipal"), 
 new MenuUsuario("58259", "", "", "referencia-aliquota-cruzada", "MelveLinPrincipal"), 
 new MenuUsuario("60755", "", "", "conciliacao-extrato-bancario-parametro", "MelveLinPrincipal"), 
 new MenuUsuario("58100", "", "", "categorias-cliente", "MelveLinPrincipal"), 
 new MenuUsuario("71445", "", "", "mao-de-obra", "MelveLinPrincipal"), 
 new MenuUsuario("58050", "", "", "cep", "MelveLinPrincipal"), 
 new MenuUsuario("81000", "", "", "pecas-atendimento-balcao", "MelveLinPrincipal"), 
 new MenuUsuario("30865", "", "", "lancamentos-mensais", "MelveLinPrincipal"), 
 new MenuUsuario("20960", "", "", "manutencao-questionarios", "MelveLinPrincipal"), 
 new MenuUsuario("71416", "", "", "classificacao-clientes-oficina", "MelveLinPrincipal"), 
 new MenuUsuario("89130", "", "", "tipos-pedidos", "MelveLinPrincipal"), 
 new MenuUsuario("70563", "", "", "manutencao-fornecedores", "MelveLinPrincipal"), 
 new MenuUsuario("60799", "", "", "localizacao-titulos", "MelveLinPrincipal"), 
 new MenuUsuario("99063", "", "", "tabela-subsidios", "MelveLinPrincipal"), 
 new MenuUsuario("99064", "", "", "outras-despesas", "MelveLinPrincipal"), 
 new MenuUsuario("58545", "", "", "mapeamento-transacoes", "MelveLinPrincipal"), 
 new MenuUsuario("83095", "", "", "consulta-atendimento-balcao", "MelveLinPrincipal"), 
 new MenuUsuario("89051", "", "", "estrategia-expedicao-wms", "MelveLinPrincipal"), 
 new MenuUsuario("58535", "", "", "codigo-enquadramento-ipi", "MelveLinPrincipal"), 
 new MenuUsuario("71474", "", "", "tipo-seguro", "MelveLinPrincipal"), 
 new MenuUsuario("15080", "", "", "manutencao-impressoras", "MelveLinPrincipal"), 
 new MenuUsuario("58240", "", "", "manutencao-financeiras", "MelveLinPrincipal"), 
 new MenuUsuario("89070", "", "", "itens-alternativos", "MelveLinPrincipal"), 
 new MenuUsuario("83100", "", "", "consulta-gerencial-pecas", "MelveLinPrincipal"), 
 new MenuUsuario("58349", "", "", "tipo-convenio", "MelveLinPrincipal"), 
 new MenuUsuario("99116", "", "", "tipos-venda-direta", "MelveLinPrincipal"), 
 new MenuUsuario("99005", "", "", "manutencao-acabamento", "MelveLinPrincipal"), 
 new MenuUsuario("58400", "", "", "tolerancia-calculo-notas", "MelveLinPrincipal"), 
 new MenuUsuario("89100", "", "", "modelo-frequencia", "MelveLinPrincipal"), 
 new MenuUsuario("70410", "", "", "alteracao-numero-chassi", "MelveLinPrincipal"), 
 new MenuUsuario("89160", "", "", "geracao-preco-markup", "MelveLinPrincipal"), 
 new MenuUsuario("60795", "", "", "tabela-politicas-comercializacao", "MelveLinPrincipal"), 
 new MenuUsuario("89107", "", "", "politica-dep-class-abc", "MelveLinPrincipal"), 
 new MenuUsuario("30920", "", "", "manutencao-mascara", "MelveLinPrincipal"), 
 new MenuUsuario("60753", "", "", "fin-layout-cartao", "MelveLinPrincipal"), 
 new MenuUsuario("58200", "", "", "manutencao-condicao-pagamento", "MelveLinPrincipal"), 
 new MenuUsuario("58257", "", "", "cadastro-impressoras-fiscais", "MelveLinPrincipal"), 
 new MenuUsuario("58300", "", "", "numeracao-livros-fiscais", "MelveLinPrincipal"), 
 new MenuUsuario("18421", "", "", "monitor-sql", "MelveLinPrincipal"), 
 new MenuUsuario("58258", "", "", "reducoes-z", "MelveLinPrincipal"), 
 new MenuUsuario("58540", "", "", "mapeamento-transacoes-transferencias", "MelveLinPrincipal"), 
 new MenuUsuario("18422", "", "", "visualizacao-scripts", "MelveLinPrincipal"), 
 new MenuUsuario("18423", "", "", "monitoramento-servicos", "MelveLinPrincipal"), 
 new MenuUsuario("18424", "", "", "agenda-processos-consulta", "MelveLinPrincipal"), 
 new MenuUsuario("18435", "", "", "monitor-script-atualizacao", "MelveLinPrincipal"), 
 new MenuUsuario("93500", "", "", "consulta-proposta-fi", "MelveLinPrincipal"), 
 new MenuUsuario("99010", "", "", "manutencao-acessorios", "MelveLinPrincipal"), 
 new MenuUsuario("58454", "", "", "cadastro-vendedores", "MelveLinPrincipal"), 
 new MenuUsuario("18431", "", "", "gerenciador-relatorios", "MelveLinPrincipal"), 
 new MenuUsuario("18432", "", "", "parametros-relatorios", "MelveLinPrincipal"), 
 new MenuUsuario("15170", "", "", "manutencao-objetivos-departamentos", "MelveLinPrincipal"), 
 new MenuUsuario("89903", "", "", "manutencao-parametros-ice", "MelveLinPrincipal"), 
 new MenuUsuario("58900", "", "", "manutencao-parametro-fat", "MelveLinPrincipal"), 
 new MenuUsuario("99066", "", "", "tipo-comercializacao", "MelveLinPrincipal"), 
 new MenuUsuario("71457", "", "", "manutencao-necessidade-especial", "MelveLinPrincipal"), 
 new MenuUsuario("71438", "", "", "tipos-de-frota", "MelveLinPrincipal"), 
 new MenuUsuario("52200", "", "", "historico-cliente", "MelveLinPrincipal"), 
 new MenuUsuario("20080", "", "", "historico-cliente", "MelveLinPrincipal"), 
 new MenuUsuario("89200", "", "", "tamanho-item", "MelveLinPrincipal"), 
 new MenuUsuario("89210", "", "", "agrupar-itens", "MelveLinPrincipal"), 
 new MenuUsuario("89240", "", "", "manutencao-fabricante", "MelveLinPrincipal"), 
 new MenuUsuario("89250", "", "", "manutencao-fabricante-item-lote", "MelveLinPrincipal"), 
 new MenuUsuario("15152", "", "", "acessos-sistema", "MelveLinPrincipal"), 
 new MenuUsuario("15210", "", "", "mnt-reshop", "MelveLinPrincipal"), 
 new MenuUsuario("55990", "", "", "mnt-finalidades", "MelveLinPrincipal"), 
 new MenuUsuario("89310", "", "", "edicao-precos-politicas", "MelveLinPrincipal"), 
 new MenuUsuario("89950", "", "", "parametros-pecas-dms", "MelveLinPrincipal"), 
 new MenuUsuario("18440", "", "", "sis-log", "MelveLinPrincipal"), 
 new MenuUsuario("18441", "", "", "sis-log-config", "MelveLinPrincipal"), 
 new MenuUsuario("20300", "", "", "crm-extracao-de-dados", "MelveLinPrincipal"), 
 new MenuUsuario("99215", "", "", "renave-zero-km", "MelveLinPrincipal"), 
 new MenuUsuario("71412", "", "", "carroceria", "MelveLinPrincipal"), 
 new MenuUsuario("71411", "", "", "pbt", "MelveLinPrincipal"), 
 new MenuUsuario("71409", "", "", "carga", "MelveLinPrincipal"), 
 new MenuUsuario("71460", "", "", "politica-preco", "MelveLinPrincipal"), 
 new MenuUsuario("15040", "", "", "manutencao-departamentos", "MelveLinPrincipal"), 
 new MenuUsuario("60841", "", "", "manutencao-parametros-gnre", "MelveLinPrincipal"), 
 new MenuUsuario("60842", "", "", "manutencao-impostos-gnre", "MelveLinPrincipal"), 
 new MenuUsuario("60822", "", "", "conta-digital-integrada-solicitacao-conta", "MelveLinPrincipal"), 
 new MenuUsuario("60823", "", "", "conta-digital-integrada-consentimento", "MelveLinPrincipal"), 
 new MenuUsuario("60824", "", "", "conta-digital-integrada-cadastro-conta", "MelveLinPrincipal"), 
 new MenuUsuario("60826", "", "", "conta-digital-integrada-pagto-remessa", "MelveLinPrincipal"), 
 new MenuUsuario("60827", "", "", "conta-digital-integrada-processa-pagto", "MelveLinPrincipal"), 
 new MenuUsuario("60829", "", "", "conta-digital-integrada-transferencia", "MelveLinPrincipal"), 
 new MenuUsuario("60830", "", "", "conta-digital-integrada-criar-transferencia", "MelveLinPrincipal"), 
 new MenuUsuario("60832", "", "", "conta-digital-integrada-consulta-extrato", "MelveLinPrincipal"), 
 new MenuUsuario("18350", "", "", "consulta-chamados-sales-force", "MelveLinPrincipal"), 
 new MenuUsuario("60196", "", "", "transferencia-saldo-banco", "MelveLinPrincipal"), 
 new MenuUsuario("60811", "", "", "realizar-adesao-raiox", "MelveLinPrincipal"), 
 new MenuUsuario("60812", "", "", "consultar-recebimento", "MelveLinPrincipal"), 
 new MenuUsuario("60813", "", "", "minhas-vendas-raiox", "MelveLinPrincipal"), 
 new MenuUsuario("89045", "", "", "ref-cond-pagto-depto-grupo", "MelveLinPrincipal"), 
 new MenuUsuario("60911", "", "", "renegociacao-titulo", "MelveLinPrincipal"), 
 new MenuUsuario("60912", "", "", "consulta-renegociacao-titulo", "MelveLinPrincipal"), 
 new MenuUsuario("15400", "", "", "manutencao-parceiros", "MelveLinPrincipal"), 
 new MenuUsuario("15401", "", "", "parametrizacao-movisis", "MelveLinPrincipal"), 
 new MenuUsuario("84345", "", "", "cadastro-layout", "MelveLinPrincipal"), 
 new MenuUsuario("84346", "", "", "importacao-generica", "MelveLinPrincipal"), 
 new MenuUsuario("82364", "", "", "reorganizacao-de-pedidos", "MelveLinPrincipal"), 
 new MenuUsuario("91340", "", "", "cadastro-opcionais", "MelveLinPrincipal"), 
 new MenuUsuario("99026", "", "", "combustivel", "MelveLinPrincipal"), 
 new MenuUsuario("91320", "", "", "cadastrar-componentes", "MelveLinPrincipal"), 
 new MenuUsuario("99067", "", "", "veiculos-despesas", "MelveLinPrincipal"), 
 new MenuUsuario("91350", "", "", "cadastrar-atestados", "MelveLinPrincipal"), 
 new MenuUsuario("99040", "", "", "descricao-padrao", "MelveLinPrincipal"), 
 new MenuUsuario("99020", "", "", "acessorios-por-modelo", "MelveLinPrincipal"), 
 new MenuUsuario("99085", "", "", "modalidade", "MelveLinPrincipal"), 
 new MenuUsuario("89190", "", "", "cor-item", "MelveLinPrincipal"), 
 new MenuUsuario("84140", "", "", "consulta-item-inventariado", "MelveLinPrincipal"), 
 new MenuUsuario("85320", "", "", "consulta-compra-pecas", "MelveLinPrincipal"), 
 new MenuUsuario("82318", "", "", "ordens-compra", "MelveLinPrincipal"), 
 new MenuUsuario("85310", "", "", "consulta-atendimentos-atendidos", "MelveLinPrincipal"), 
 new MenuUsuario("91620", "", "", "exclui-recibos-emitidos", "MelveLinPrincipal"), 
 new MenuUsuario("91141", "", "", "troca-vendedor", "MelveLinPrincipal"), 
 new MenuUsuario("99031", "", "", "cores-internas", "MelveLinPrincipal"), 
 new MenuUsuario("96130", "", "", "alterar-revenda-entrega", "MelveLinPrincipal"), 
 new MenuUsuario("84210", "", "", "apoio-contagem", "MelveLinPrincipal"), 
 new MenuUsuario("89230", "", "", "flag-item", "MelveLinPrincipal"), 
 new MenuUsuario("91310", "", "", "bolsa-de-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("89260", "", "", "alterar-locacao", "MelveLinPrincipal"), 
 new MenuUsuario("86210", "", "", "despacho-notas", "MelveLinPrincipal"), 
 new MenuUsuario("99032", "", "", "revalidacao", "MelveLinPrincipal"), 
 new MenuUsuario("91135", "", "", "pre-reserva-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("93930", "", "", "veiculos-historico-reservas-automaticas", "MelveLinPrincipal"), 
 new MenuUsuario("91130", "", "", "manutencao-reserva-veiculo", "MelveLinPrincipal"), 
 new MenuUsuario("82344", "", "", "impressao-pedido", "MelveLinPrincipal"), 
 new MenuUsuario("15231", "", "", "relatorio-cumpas-romaneios-emitidos", "MelveLinPrincipal"), 
 new MenuUsuario("15232", "", "", "relatorio-cumpas-open-orders", "MelveLinPrincipal"), 
 new MenuUsuario("15233", "", "", "relatorio-cumpas-pedido-nota-fiscal", "MelveLinPrincipal"), 
 new MenuUsuario("91380", "", "", "valor-mercado", "MelveLinPrincipal"), 
 new MenuUsuario("99022", "", "", "kit-acessorios", "MelveLinPrincipal"), 
 new MenuUsuario("91370", "", "", "imprimir-ficha-avaliacao", "MelveLinPrincipal"), 
 new MenuUsuario("85325", "", "", "consulta-bi-tributacao", "MelveLinPrincipal"), 
 new MenuUsuario("84280", "", "", "inventario-itens", "MelveLinPrincipal"), 
 new MenuUsuario("99115", "", "", "manutencao-tipos-retornos-fi", "MelveLinPrincipal"), 
 new MenuUsuario("84260", "", "", "previa-inventario", "MelveLinPrincipal"), 
 new MenuUsuario("91900", "", "", "emissao-recibo-proposta", "MelveLinPrincipal"), 
 new MenuUsuario("82530", "", "", "planejamento-bloqueio-de-compras", "MelveLinPrincipal"), 
 new MenuUsuario("99095", "", "", "opcionais-modelo", "MelveLinPrincipal"), 
 new MenuUsuario("99990", "", "", "veiculos-parametros", "MelveLinPrincipal"), 
 new MenuUsuario("84110", "", "", "alterar-contagem-inventario", "MelveLinPrincipal"), 
 new MenuUsuario("99065", "", "", "taxas-de-financiamento", "MelveLinPrincipal"), 
 new MenuUsuario("91610", "", "", "consulta-pagamentos-pendentes", "MelveLinPrincipal"), 
 new MenuUsuario("84250", "", "", "itens-nao-contados", "MelveLinPrincipal"), 
 new MenuUsuario("84230", "", "", "divergencias-inventario", "MelveLinPrincipal"), 
 new MenuUsuario("93450", "", "", "consulta-proposta", "MelveLinPrincipal"), 
 new MenuUsuario("99073", "", "", "ckeck-list-veiculos-cadastro", "MelveLinPrincipal"), 
 new MenuUsuario("96245", "", "", "impressao-etiqueta", "MelveLinPrincipal"), 
 new MenuUsuario("92300", "", "", "calculo-custo-veiculo", "MelveLinPrincipal"), 
 new MenuUsuario("86205", "", "", "expedicao", "MelveLinPrincipal"), 
 new MenuUsuario("89900", "", "", "parametros-pecas", "MelveLinPrincipal"), 
 new MenuUsuario("86140", "", "", "libera-item-conferencia", "MelveLinPrincipal"), 
 new MenuUsuario("99120", "", "", "cadastrar-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("89220", "", "", "tag-item-estoque", "MelveLinPrincipal"), 
 new MenuUsuario("82336", "", "", "cancelamento-pedido", "MelveLinPrincipal"), 
 new MenuUsuario("89080", "", "", "kit-itens", "MelveLinPrincipal"), 
 new MenuUsuario("82660", "", "", "pecas-selecao-promocoes", "MelveLinPrincipal"), 
 new MenuUsuario("82700", "", "", "providencia-comprador", "MelveLinPrincipal"), 
 new MenuUsuario("82510", "", "", "classificacao-frequencia-valor", "MelveLinPrincipal"), 
 new MenuUsuario("86220", "", "", "pecas-transferencia-estoque-boutique", "MelveLinPrincipal"), 
 new MenuUsuario("86105", "", "", "etiquetas-com-locacao", "MelveLinPrincipal"), 
 new MenuUsuario("84170", "", "", "manutencao-custo-medio", "MelveLinPrincipal"), 
 new MenuUsuario("89060", "", "", "manutencao-itens-estoque", "MelveLinPrincipal"), 
 new MenuUsuario("84150", "", "", "digitacao-contagem", "MelveLinPrincipal"), 
 new MenuUsuario("84290", "", "", "inventario-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("99061", "", "", "manutencao-bonus", "MelveLinPrincipal"), 
 new MenuUsuario("84155", "", "", "digitacao-contagens-leitor", "MelveLinPrincipal"), 
 new MenuUsuario("95100", "", "", "pedido-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("99062", "", "", "formula-custeio", "MelveLinPrincipal"), 
 new MenuUsuario("70260", "", "", "consulta-atendimento", "MelveLinPrincipal"), 
 new MenuUsuario("93800", "", "", "analise-estoque-vendas", "MelveLinPrincipal"), 
 new MenuUsuario("96220", "", "", "venda-direta-fabrica", "MelveLinPrincipal"), 
 new MenuUsuario("91410", "", "", "agenda-entrega-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("70430", "", "", "ficha-de-seguimento-manutencao", "MelveLinPrincipal"), 
 new MenuUsuario("60430", "", "", "adiantamento-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("96250", "", "", "controle-financeiro-venda-direta", "MelveLinPrincipal"), 
 new MenuUsuario("93850", "", "", "consulta-despesas-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("91100", "", "", "atendimento-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("82320", "", "", "manutencao-ordem-compra", "MelveLinPrincipal"), 
 new MenuUsuario("91140", "", "", "formacao-preco", "MelveLinPrincipal"), 
 new MenuUsuario("82312", "", "", "calculo-ordem-compra", "MelveLinPrincipal"), 
 new MenuUsuario("70925", "", "", "kit-itens", "MelveLinPrincipal"), 
 new MenuUsuario("70810", "", "", "agendamento-mecanico", "MelveLinPrincipal"), 
 new MenuUsuario("70730", "", "", "requisicao-itens-os", "MelveLinPrincipal"), 
 new MenuUsuario("70710", "", "", "abertura-ordem-servico", "MelveLinPrincipal"), 
 new MenuUsuario("91120", "", "", "aprovacao-financeira", "MelveLinPrincipal"), 
 new MenuUsuario("84160", "", "", "gerar-cadastro-inventario", "MelveLinPrincipal"), 
 new MenuUsuario("70250", "", "", "cancelamento-atendimento", "MelveLinPrincipal"), 
 new MenuUsuario("70200", "", "", "recepcao-oficina", "MelveLinPrincipal"), 
 new MenuUsuario("70100", "", "", "agendamento-oficina", "MelveLinPrincipal"), 
 new MenuUsuario("82316", "", "", "mnt-cotacao-preco", "MelveLinPrincipal"), 
 new MenuUsuario("96230", "", "", "saida-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("55910", "", "", "manutencao-cadastro-cliente", "MelveLinPrincipal"), 
 new MenuUsuario("89110", "", "", "manutencao-precos", "MelveLinPrincipal"), 
 new MenuUsuario("99080", "", "", "manutencao-modelos", "MelveLinPrincipal"), 
 new MenuUsuario("82100", "", "", "apuracao-saldos-estoque", "MelveLinPrincipal"), 
 new MenuUsuario("93400", "", "", "resumo-veiculos-vendidos", "MelveLinPrincipal"), 
 new MenuUsuario("89120", "", "", "substituicao-item", "MelveLinPrincipal"), 
 new MenuUsuario("93460", "", "", "consulta-proposta-por-financeira", "MelveLinPrincipal"), 
 new MenuUsuario("71403", "", "", "eficiencia-mecanico", "MelveLinPrincipal"), 
 new MenuUsuario("96240", "", "", "manutencao-nota-fiscais-comissao-fi", "MelveLinPrincipal"), 
 new MenuUsuario("70790", "", "", "requisicao-serv-terceiros", "MelveLinPrincipal"), 
 new MenuUsuario("84120", "", "", "atualiza-itens-inventariados", "MelveLinPrincipal"), 
 new MenuUsuario("70422", "", "", "consulta-licenciamento", "MelveLinPrincipal"), 
 new MenuUsuario("71014", "", "", "programacao-oficina", "MelveLinPrincipal"), 
 new MenuUsuario("82354", "", "", "manutencao-pedido", "MelveLinPrincipal"), 
 new MenuUsuario("96210", "", "", "venda-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("70520", "", "", "garantia-recebimento-pecas", "MelveLinPrincipal"), 
 new MenuUsuario("70720", "", "", "requisitar-devolver-peca", "MelveLinPrincipal"), 
 new MenuUsuario("71040", "", "", "manutencao-cdt", "MelveLinPrincipal"), 
 new MenuUsuario("71520", "", "", "parametros-modulo", "MelveLinPrincipal"), 
 new MenuUsuario("86110", "", "", "manutencao-notas-entrada", "MelveLinPrincipal"), 
 new MenuUsuario("86050", "", "", "ajuste-individual-inventario", "MelveLinPrincipal"), 
 new MenuUsuario("18500", "", "", "mobile-licence", "MelveLinPrincipal"), 
 new MenuUsuario("70905", "", "", "relatorio-visita", "MelveLinPrincipal"), 
 new MenuUsuario("96120", "", "", "recebimento-veiculo", "MelveLinPrincipal"), 
 new MenuUsuario("20940", "", "", "origem-trafego", "MelveLinPrincipal"), 
 new MenuUsuario("70589", "", "", "parametros-industrializacao", "MelveLinPrincipal"), 
 new MenuUsuario("70805", "", "", "agendamento-tempo", "MelveLinPrincipal"), 
 new MenuUsuario("20700", "", "", "crm-respostas", "MelveLinPrincipal"), 
 new MenuUsuario("93910", "", "", "consulta-financeira-proposta", "MelveLinPrincipal"), 
 new MenuUsuario("71015", "", "", "encerramento-automatico-cdt", "MelveLinPrincipal"), 
 new MenuUsuario("93900", "", "", "score-vendedores-veiculos", "MelveLinPrincipal"), 
 new MenuUsuario("70822", "", "", "agenda-do-mecanico", "MelveLinPrincipal"), 
 new MenuUsuario("82800", "", "", "simulacao-ordem-compra", "MelveLinPrincipal"), 
 new MenuUsuario("20800", "", "", "crm/selecao-clientes", "MelveLinPrincipal"), 
 new MenuUsuario("20823", "", "", "crm/confirmacao-venda-perdida", "MelveLinPrincipal"), 
 new MenuUsuario("20100", "", "", "contatos-interesse", "MelveLinPrincipal"), 
 new MenuUsuario("71450", "", "", "manutencao-mecanicos", "MelveLinPrincipal"), 
 new MenuUsuario("71215", "", "", "manutencao-requisicao-ferramentas", "MelveLinPrincipal"), 
 new MenuUsuario("71417", "", "", "diagnostico", "MelveLinPrincipal"), 
 new MenuUsuario("71035", "", "", "manutencao-cdt-mecanico", "MelveLinPrincipal"), 
 new MenuUsuario("20822", "", "", "crm/log-registros-visitas", "MelveLinPrincipal"), 
 new MenuUsuario("70890", "", "", "torre-controle", "MelveLinPrincipal"), 
 new MenuUsuario("70241", "", "", "nota-fiscal-remessa-pecas", "MelveLinPrincipal"), 
 new MenuUsuario("70652", "", "", "orcamento-consulta-orcamentos", "MelveLinPrincipal"), 
 new MenuUsuario("70530", "", "", "oficina/pecas-defeituosas", "MelveLinPrincipal"), 
 new MenuUsuario("71408", "", "", "oficina/caminhoes-configuracao", "MelveLinPrincipal"), 
 new MenuUsuario("20987", "", "", "crm/frequencia-de-visitas", "MelveLinPrincipal"), 
 new MenuUsuario("15104", "", "", "geral/manutencao-menu", "MelveLinPrincipal"), 
 new MenuUsuario("20400", "", "", "distribuicao-de-contatos", "MelveLinPrincipal"), 
 new MenuUsuario("20923", "", "", "mnt-gerador-pesquisas", "MelveLinPrincipal"), 
 new MenuUsuario("71407", "", "", "oficina/caminhoes-modelo", "MelveLinPrincipal"), 
 new MenuUsuario("20990", "", "", "crm-parametros-modulo", "MelveLinPrincipal"), 
 new MenuUsuario("70640", "", "", "requisicao-pecas-pendentes", "MelveLinPrincipal"), 
 new MenuUsuario("20918", "", "", "manutencao-cargos", "MelveLinPrincipal"), 
 new MenuUsuario("70585", "", "", "oficina/manutencao-transacoes-industrializacao", "MelveLinPrincipal"), 
 new MenuUsuario("71611", "", "", "log-api-alvodor", "MelveLinPrincipal"), 
 new MenuUsuario("70420", "", "", "ficha-de-seguimento-consulta", "MelveLinPrincipal"), 
 new MenuUsuario("71210", "", "", "movimentacao-ferramentas", "MelveLinPrincipal"), 
 new MenuUsuario("20988", "", "", "crm/frequencia-visita-regiao", "MelveLinPrincipal"), 
 new MenuUsuario("20852", "", "", "crm/consulta-log-sincronizacao", "MelveLinPrincipal"), 
 new MenuUsuario("20210", "", "", "crm/agenda-periodo-troca", "MelveLinPrincipal"), 
 new MenuUsuario("99069", "", "", "manutencao-tipo-bonus", "MelveLinPrincipal"), 
 new MenuUsuario("20020", "", "", "crm/agenda-vendedor", "MelveLinPrincipal"), 
 new MenuUsuario("60785", "", "", "ref-cruzada-pagamento-cartao", "MelveLinPrincipal"), 
 new MenuUsuario("20821", "", "", "crm/consulta-registro-visita", "MelveLinPrincipal"), 
 new MenuUsuario("71470", "", "", "oficina/servicos-oficina", "MelveLinPrincipal"), 
 new MenuUsuario("20853", "", "", "crm/manutencao-comandos-sincronizacao", "MelveLinPrincipal"), 
 new MenuUsuario("15153", "", "", "geral/manutencao-cards", "MelveLinPrincipal"), 
 new MenuUsuario("20919", "", "", "crm/centrais-telefonicas", "MelveLinPrincipal"), 
 new MenuUsuario("99205", "", "", "integracao-veiculos/integracao-veiculos-portal-montadora", "MelveLinPrincipal"), 

};
            // Only added when marcaSelrozo is set. The codes are not in numeric order: 82209 comes
            // last. Consumers that need them sorted must sort them themselves.
            if (marcaSelrozo)
            {
                // These fifteen Add calls run in the order written. When marcaSelrozo is true they
                // sit directly after the base entries and ahead of every later flagged group and
                // the tail. When it is false nothing here is added, and the next flagged group, or
                // the tail, follows the base entries directly.
                lista.Add(new MenuUsuario("82201", "", "", "manutencao-classe-sub-classe", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("82202", "", "", "manutencao-classe-especial", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("82203", "", "", "manutencao-classe-inatividade", "MelveLinPrincipal"));
                // The route of 82201, "manutencao-classe-sub-classe", is a leading part of this
                // route. A lookup that matches routes by their start, rather than by equality,
                // would return both entries for the shorter string.
                lista.Add(new MenuUsuario("82204", "", "", "manutencao-classe-sub-classe-scc-ssd", "MelveLinPrincipal"));
                // The route "matriz-classe-sub-classe" is also the start of the route of 82218,
                // added further down. A prefix-based lookup for it therefore matches two entries
                // when marcaSelrozo is true.
                lista.Add(new MenuUsuario("82205", "", "", "matriz-classe-sub-classe", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("82206", "", "", "manutencao-item-classe-especial", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("82207", "", "", "fornecedor-tempo-entrega", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("82208", "", "", "verificacao-politica-estocagem", "MelveLinPrincipal"));
                // This Add directly follows 82208, so within the list 82210 sits where a numeric
                // order would put 82209.
                lista.Add(new MenuUsuario("82210", "", "", "geracao-sugestao-compra", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("82212", "", "", "arquivo-template", "MelveLinPrincipal"));
                // In "estoque24", the digits follow the word with no hyphen. The route is stored
                // exactly as written, so a caller that builds or compares this route must use the
                // same spelling.
                lista.Add(new MenuUsuario("82213", "", "", "planilha-pecas-em-estoque24-semanas", "MelveLinPrincipal"));
                // This is another route with words joined without a hyphen ("taxasservicos"). Like
                // every route here, it is used exactly as written and is not normalised.
                lista.Add(new MenuUsuario("82214", "", "", "planilha-pecas-em-estorno-taxasservicos", "MelveLinPrincipal"));
                // This route begins with the route of 82205, "matriz-classe-sub-classe". Only an
                // exact comparison tells the two apart.
                lista.Add(new MenuUsuario("82218", "", "", "matriz-classe-sub-classe-demanda-semana", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("82219", "", "", "sr-atendimento-imediato", "MelveLinPrincipal"));
                // Code that treats the first and last Selrozo entries as a code range would read
                // 82201 to 82209. It would then miss 82210 through 82219, which sit inside the
                // block but outside that range.
                lista.Add(new MenuUsuario("82209", "", "", "lista-tempo-consumo-estoque", "MelveLinPrincipal"));
            }

            // Only added when marcaLorneren is set. The route carries the "financeiro/" prefix,
            // unlike most base entries.
            if (marcaLorneren)
            {
                // This is a single entry, placed right after the Selrozo group, or after the base
                // entries when marcaSelrozo is false. Its code, 60495, is numerically close to
                // 60491 in the unconditional tail, and both routes start with "financeiro/". The
                // two are still added far apart in the list.
                lista.Add(new MenuUsuario("60495", "", "", "financeiro/conta-lorneren-motos", "MelveLinPrincipal"));
            }

            // projetoP718Ativo is a method call, not a field read. It runs on every call of this
            // method, so whatever it reads or computes is evaluated again each time the list is
            // built.
            if (projetoP718Ativo())
            {
                // This adds one entry, 99217, whose route has no section prefix. It comes after
                // any Selrozo and Lorneren entries and before the Comlink entry.
                lista.Add(new MenuUsuario("99217", "", "", "consulta-veiculo-vmf", "MelveLinPrincipal"));
            }

            // chaveComlink controls one entry. Its code, 89904, is the number right after 89903
            // "manutencao-parametros-ice" in the base list, but the list position is far from that
            // neighbour.
            if (chaveComlink)
            {
                // The route starts with "manutencao-parametros-", as do the base routes for ICE
                // and GNRE and the route of 15215 in the IntegracaoEL group. A prefix match on
                // that text can therefore return several entries.
                lista.Add(new MenuUsuario("89904", "", "", "manutencao-parametros-comlink", "MelveLinPrincipal"));
            }

            // chaveUber controls three entries. They are the only routes in this method under the
            // "uber/" section. Their codes, 15351 to 15353, are added in ascending order.
            if (chaveUber)
            {
                // This Add and the two after it always come as a set: either all three are present
                // or none is.
                lista.Add(new MenuUsuario("15351", "", "", "uber/cadastro-conta", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("15352", "", "", "uber/solicita-corrida", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("15353", "", "", "uber/consulta-corridas", "MelveLinPrincipal"));
            }

            // IntegracaoEL adds two entries whose codes, 15215 and 52315, lie in different numeric
            // ranges. Anything that groups menus by the leading digits of the code will split
            // them, even though one flag controls both.
            if (IntegracaoEL)
            {
                lista.Add(new MenuUsuario("15215", "", "", "manutencao-parametros-belrorix", "MelveLinPrincipal"));
                // The route has no section prefix, while some other log-related routes in the base
                // list do. The string is used as it stands.
                lista.Add(new MenuUsuario("52315", "", "", "consulta-log-el-sistemas", "MelveLinPrincipal"));

            }

            // Coaf controls four entries, and CoafWebService, nested inside it, controls two more.
            // CoafWebService is read only when Coaf is true, so it has no effect on its own. With
            // Coaf false, no entries are added here. With Coaf true and CoafWebService false, the
            // block adds 60901, 60902, 60915 and 60918. With both true, it adds six entries.
            if (Coaf)
            {
                // This is the first Coaf entry. The codes of this block are added in ascending
                // order, from 60901 up to 60918.
                lista.Add(new MenuUsuario("60901", "", "", "coaf-parametros", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("60902", "", "", "coaf-atualiza-pep", "MelveLinPrincipal"));
                lista.Add(new MenuUsuario("60915", "", "", "coaf-envio-comunicacao", "MelveLinPrincipal"));
                // This check sits between 60915 and 60918, so the codes in the Coaf block stay
                // ascending whether or not the inner pair is added.
                if (CoafWebService)
                {
                    // This entry, and the one after it, are present only when Coaf and
                    // CoafWebService are both true.
                    lista.Add(new MenuUsuario("60916", "", "", "coaf-cancelamento-comunicacao", "MelveLinPrincipal"));
                    lista.Add(new MenuUsuario("60917", "", "", "coaf-retificacao-comunicacao", "MelveLinPrincipal"));
                }
                // This Add runs after the inner block whatever CoafWebService holds. So 60918 is
                // the last Coaf entry whenever Coaf is true.
                lista.Add(new MenuUsuario("60918", "", "", "coaf-historico", "MelveLinPrincipal"));
            }

            // chaveCredere controls a single entry. Its code, 99068, falls numerically between
            // 99067 and 99069 of the base list, but it is appended after all base entries rather
            // than placed between them.
            if (chaveCredere)
            {
                lista.Add(new MenuUsuario("99068", "", "", "integracao-credere", "MelveLinPrincipal"));
            }

            // estadoComRenave adds 99211 "renave-usado". The base list already holds 99215
            // "renave-zero-km" with no condition. So both routes are present when this flag is
            // true, and only the zero-km one when it is false.
            if (estadoComRenave)
            {
                lista.Add(new MenuUsuario("99211", "", "", "renave-usado", "MelveLinPrincipal"));
            }

            // Only added when chaveBeltaroPromo is set.
            if (chaveBeltaroPromo)
            {
                // This is the last flagged group. When chaveBeltaroPromo is true, 15371 is the
                // entry just before 60850, the first of the unconditional tail.
                lista.Add(new MenuUsuario("15371", "", "", "beltaro-promo-exportacao", "MelveLinPrincipal"));
            }
            // No condition or early return stands before this Add and the eight after it. So all
            // nine are present in every list this method returns, and they always form its last
            // nine elements, whatever the flags hold.
            lista.Add(new MenuUsuario("60850", "", "", "meios-de-pagamentos", "MelveLinPrincipal"));
            // The "connect-" part is joined to the rest of the route with a hyphen, not a slash,
            // so this route has no section prefix even though its name groups it with 60852.
            lista.Add(new MenuUsuario("60851", "", "", "connect-cria-adiantamentos", "MelveLinPrincipal"));
            // This entry and 60851 share the "connect-" start. A prefix lookup on that text
            // matches both.
            lista.Add(new MenuUsuario("60852", "", "", "connect-consulta-solicitacoes", "MelveLinPrincipal"));
            // This code and the next two have six digits, while every other code in this method
            // has five. Code that pads, cuts or compares codes as fixed-width strings treats them
            // differently. An ordinal string comparison also puts "113010" before "15020", because
            // '1' sorts before '5' at the second character.
            lista.Add(new MenuUsuario("113010", "", "", "financeiro/relatorio-titulos", "MelveLinPrincipal"));
            // The route shares the "financeiro/relatorio-" start with 113010, so a prefix match on
            // that text returns both entries.
            lista.Add(new MenuUsuario("113020", "", "", "financeiro/relatorio-razao-titulos", "MelveLinPrincipal"));
            // This route has two levels under "financeiro/". It is a different string from the
            // base route of 60199, "conciliacao-extrato-bancario", so an exact route lookup
            // returns each entry on its own.
            lista.Add(new MenuUsuario("111010", "", "", "financeiro/conciliacao/extrato-bancario", "MelveLinPrincipal"));
            // The code is numerically close to 60495 of the marcaLorneren group, and both routes
            // start with "financeiro/". Only this one is added without a condition.
            lista.Add(new MenuUsuario("60491", "", "", "financeiro/importar-extrato-cartao-credito", "MelveLinPrincipal"));
            // This route differs from the base route of 60755,
            // "conciliacao-extrato-bancario-parametro", so both entries stay in the list side by
            // side, each under its own code.
            lista.Add(new MenuUsuario("60756", "", "", "financeiro/conciliacao/parametros", "MelveLinPrincipal"));
            // This is the only route in this method under "faturamento/". Its code, 86060, follows
            // 86050 of the base list numerically, but it is the last element of the list.
            lista.Add(new MenuUsuario("86060", "", "", "faturamento/devolucao-compra-venda", "MelveLinPrincipal"));

            // The list is returned as built, in insertion order. There is no sorting, no merging
            // of entries that share a route, and no check that codes are unique.
            return lista;
        }
    }
}
