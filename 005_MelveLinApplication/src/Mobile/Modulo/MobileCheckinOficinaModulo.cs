/*
 * Answers the mobile check-in searches for workshop services and stock parts, and lists the
 * service orders linked to a check-in. Each search first splits the branch code into empresa and
 * revenda. Services come from a single SQL statement that gets extra filters appended according to
 * the request. Parts are fetched through PecItemEstoqueModulo once per requested code, then
 * filtered and paged in memory. Money is written in the invariant culture, and both searches
 * always answer Erro 0, so any exception propagates to the caller.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.DRARORO;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.DTO.Results.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Mobile.Modulo
{
    /// <summary>
    /// Consultas do checkin da oficina feitas pelo aplicativo: serviços (OFI_SERVICO) e peças
    /// (PEC_ITEM_ESTOQUE) da filial informada.
    /// </summary>
    public class MobileCheckinOficinaModulo : BaseModulo
    {
        public MobileCheckinOficinaModulo() : this(null) { }
        public MobileCheckinOficinaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Serviços ativos pela descrição, pelo código ou pela lista de códigos, do modelo de serviço
        /// do modelo do veículo (salvo PesquisaSemModeloVeiculo), com o preço da política informada
        /// ou da política padrão da revenda.
        /// </summary>
        public BuscarServicosResponse BuscarServicos(BuscarServicosRequest request)
        {
            // A branch code with no second part gives revenda 0 instead of throwing, so the
            // queries then run for that value.
            ObterEmpresaRevenda(request?.Filial, out int empresa, out int revenda);

            // The price is the service's own unit value when it is set. Otherwise it is the public
            // price of the requested policy, or of the revenda's default policy in OFI_PARAMETRO.
            // Both joins are left joins, so a service that has no parameter or policy row is still
            // listed, with a null price that is later shown as 0. A null ATIVO counts as active.
            var sql = @"select OS.SERVICO CodigoServico,
                               OS.MAODEOBRA CodigoServicoPublico,
                               OM.DES_RESUMIDA Descricao,
                               OS.UNIDADE_TEMPO QuantidadeItem,
                               COALESCE(OS.VAL_SERVICO_UNITARIO, OPP.PRC_PUBLICO) ValorUnitario
                          from OFI_SERVICO OS
                         inner join OFI_MAODEOBRA OM on (OM.EMPRESA = OS.EMPRESA
                                                     and OM.MAODEOBRA = OS.MAODEOBRA)
                          left join OFI_PARAMETRO OP on (OP.EMPRESA = :Empresa and OP.REVENDA = :Revenda)
                          left join OFI_POLITICA_PRECO OPP on (OPP.EMPRESA = OP.EMPRESA
                                                           and OPP.REVENDA = OP.REVENDA
                                                           and OPP.POLITICA_PRECO = COALESCE(:PoliticaPreco, OP.POLITICA_PADRAO))
                         where COALESCE(OS.ATIVO, 'S') = 'S'
                           and OS.EMPRESA = :Empresa";

            // The text is trimmed, upper-cased and compared with upper(DES_RESUMIDA), so the
            // search ignores case. A non-exact search becomes a substring match: "filtro" is sent
            // as "%FILTRO%". An empty or blank description adds no filter.
            var descricao = request?.Descricao?.Trim().ToUpper();
            if (!string.IsNullOrEmpty(descricao))
            {
                sql += request.PesquisaDescricaoExata
                    ? " and upper(OM.DES_RESUMIDA) = :Descricao"
                    : " and upper(OM.DES_RESUMIDA) like :Descricao";
                if (!request.PesquisaDescricaoExata)
                    descricao = "%" + descricao + "%";
            }

            int? servico = null;
            // The single code, the code list, the description and the model are all joined with
            // AND, so combining them narrows the result.
            if (!string.IsNullOrWhiteSpace(request?.CodigoServico))
            {
                servico = request.CodigoServico.ToInt();
                sql += " and OS.SERVICO = :Servico";
            }

            // The list is split on commas, with blanks and empty entries dropped, so "10, 20,,30"
            // gives 10, 20 and 30. The IN clause is added only when at least one code remains,
            // although the parameter is always sent.
            var servicos = (request?.ListaCodigoServico ?? "")
                .Split(',', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries)
                .Select(s => s.ToInt())
                .ToList();
            if (servicos.Count > 0)
            {
                sql += " and OS.SERVICO IN :Servicos";
            }

            // Limits the result to services of the vehicle model's service model. If the model is
            // not in VEI_MODELO, the subquery yields null, the comparison is never true and no
            // service is returned. PesquisaSemModeloVeiculo ignores the model even when one is
            // given.
            if (!request.PesquisaSemModeloVeiculo && !string.IsNullOrWhiteSpace(request.CodigoModeloVeiculo))
            {
                sql += " and OS.MODELO_SERVICO = (SELECT VM.MODELO_SERVICO FROM VEI_MODELO VM WHERE VM.EMPRESA = :Empresa AND VM.MODELO = :Modelo)";
            }

            sql += " order by OM.DES_RESUMIDA";

            // A policy code of zero or less is sent as null, so the COALESCE in the join falls
            // back to the revenda's default policy.
            var lista = DbContext.ObterLista<ServicoDBModel>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                PoliticaPreco = request.CodigoPoliticaPreco > 0 ? request.CodigoPoliticaPreco : (int?)null,
                Descricao = descricao,
                Servico = servico,
                Servicos = servicos,
                Modelo = request.CodigoModeloVeiculo
            });

            // A null quantity or a null price becomes 0; the code is returned as text.
            return new BuscarServicosResponse
            {
                Resposta = new RespostaResponse { Erro = 0, Mensagens = new List<object>() },
                Servicos = lista.Select(s => new ServicoResponse
                {
                    CodigoServico = s.CodigoServico.ToString(),
                    CodigoServicoPublico = s.CodigoServicoPublico,
                    Descricao = s.Descricao,
                    QuantidadeItem = (double)(s.QuantidadeItem ?? 0),
                    ValorUnitario = FormataValor(s.ValorUnitario ?? 0)
                }).ToList()
            };
        }

        /// <summary>
        /// Peças pela descrição, pelo código público ou pela lista de códigos públicos, com o preço
        /// (do contato da agenda, quando informada) e a quantidade disponível na revenda; página
        /// NumeroPagina de RegistrosPorPagina quando ambos são informados.
        /// </summary>
        public BuscarPecasResponse BuscarPecas(BuscarPecasRequest request)
        {
            // A CodigoAgenda that converts to 0 or less is sent as no contact, so the lookup runs
            // without a contact-specific price.
            ObterEmpresaRevenda(request?.Filial, out int empresa, out int revenda);
            var pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
            long contato = (request?.CodigoAgenda ?? "").ToInt();

            // Each code in ListaCodigoPeca runs its own lookup and the results are concatenated,
            // so a code repeated in the list returns its parts twice. With no list, the single
            // CodigoPeca, which may be null, is used so that exactly one lookup still runs.
            var codigos = (request?.ListaCodigoPeca ?? "")
                .Split(',', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries)
                .ToList();
            if (codigos.Count == 0)
                codigos.Add(request?.CodigoPeca);

            var itens = new List<PecItemEstoqueSimplesModel>();
            foreach (var codigo in codigos)
            {
                itens.AddRange(pecItemEstoqueModulo.ObterListaEstoqueSimples(new PecItemEstoqueFiltroSimplesModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato > 0 ? contato : null,
                    Descricao = request?.Descricao,
                    ItemEstoquePub = codigo,
                    PrecoSiteVW = request?.PrecoSiteVW ?? false
                }));
            }

            // The exact description, the availability filter and paging are applied in memory
            // after all lookups, in that order, so paging counts only the rows that passed. The
            // exact match trims both sides and ignores case. Paging needs both values above 0:
            // page 3 at 20 per page skips 40 rows and takes the next 20. Otherwise every row is
            // returned.
            IEnumerable<PecItemEstoqueSimplesModel> pecas = itens;
            if (request?.PesquisaDescricaoExata == true && !string.IsNullOrEmpty(request.Descricao))
                pecas = pecas.Where(p => string.Equals(p.Descricao?.Trim(), request.Descricao.Trim(), System.StringComparison.OrdinalIgnoreCase));
            if (request?.SomenteQuantidadeDisponivel == true)
                pecas = pecas.Where(p => p.QuantidadeDisponivel > 0);
            if (request?.NumeroPagina > 0 && request.RegistrosPorPagina > 0)
                pecas = pecas.Skip((request.NumeroPagina - 1) * request.RegistrosPorPagina).Take(request.RegistrosPorPagina);

            return new BuscarPecasResponse
            {
                Resposta = new RespostaResponse { Erro = 0, Mensagens = new List<object>() },
                Pecas = pecas.Select(p => new PecaSimplesResponse
                {
                    CodigoPeca = p.ItemEstoque.ToString(),
                    CodigoPecaPublico = p.ItemEstoquePub,
                    Descricao = p.Descricao,
                    ValorUnitario = FormataValor(p.ValorUnitario),
                    QtdDisponivel = (double)p.QuantidadeDisponivel
                }).ToList()
            };
        }

        /// <summary>
        /// Peças pela descrição ou pelo código público, com o preço do contato e a quantidade
        /// disponível na revenda.
        /// </summary>
        public List<PecItemEstoqueSimplesModel> ObterListaPecas(MobileCheckinOficinaPecasFiltroModel filtro)
        {
            // Passes the filter straight through, with no code list, in-memory filtering or
            // paging.
            return new PecItemEstoqueModulo(DbContext).ObterListaEstoqueSimples(new PecItemEstoqueFiltroSimplesModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Contato = filtro.Contato,
                Descricao = filtro.Descricao,
                ItemEstoquePub = filtro.ItemEstoquePub,
                PrecoSiteVW = filtro.PrecoSiteVW
            });
        }

        /// <summary>
        /// Ordens de serviço do contato do checkin (MOB_CHECKIN) na mesma empresa e revenda.
        /// </summary>
        public List<int> ObterOrdensServico(int pEmpresa, int pRevenda, long pNroCheckin)
        {
            // Orders are linked through the check-in's contact, so every order of that contact in
            // the same empresa and revenda is returned in ascending order. An unknown check-in
            // gives an empty list.
            const string sql = @"select OOS.NRO_OS
                                   from MOB_CHECKIN MC
                                  inner join OFI_ORDEM_SERVICO OOS on (MC.EMPRESA = OOS.EMPRESA and
                                                                      MC.REVENDA = OOS.REVENDA and
                                                                      MC.CONTATO = OOS.CONTATO)
                                  where MC.EMPRESA = :Empresa
                                    and MC.REVENDA = :Revenda
                                    and MC.NRO_CHECKIN = :NroCheckin
                                  order by OOS.NRO_OS";

            return DbContext.ObterListaScalar<int>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, NroCheckin = pNroCheckin });
        }

        /// <summary>
        /// The invariant culture always uses a dot and keeps the decimal's scale: 12.5m gives
        /// "12.5" and 12.50m gives "12.50", with no thousands grouping.
        /// </summary>
        private static string FormataValor(decimal valor)
        {
            return valor.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Takes the first two parts split on '.': "1.2" gives empresa 1 and revenda 2, "1.2.3"
        /// ignores the 3, and "5" gives revenda 0.
        /// </summary>
        private static void ObterEmpresaRevenda(FilialRequest filial, out int empresa, out int revenda)
        {
            var partes = (filial?.CodigoFilial ?? "").Split('.');
            empresa = partes.Length > 0 ? partes[0].ToInt() : 0;
            revenda = partes.Length > 1 ? partes[1].ToInt() : 0;
        }

        /// <summary>
        /// Row of the services query. The column aliases match these property names, and both
        /// numbers are nullable because the unit time and both price sources may be null.
        /// </summary>
        private class ServicoDBModel
        {
            public int CodigoServico { get; set; }
            public string CodigoServicoPublico { get; set; }
            public string Descricao { get; set; }
            public decimal? QuantidadeItem { get; set; }
            public decimal? ValorUnitario { get; set; }
        }
    }
}
