/*
 * Builds a sales report list of part rows (marked "P") and service rows (marked "S"), each
 * totalled per service type and an ordering key. GeraDadosRelMdo first checks the date range. It
 * then calls TipoPecas, which sums part sales and records each service type it meets in dtsAux,
 * and DadosGrupos, which adds zero rows for every part group under each recorded type. After that
 * it sums service sales and adds zero rows for every service category under the same types. Both
 * lists live on the instance and are not reset here, so a second call adds to the first call's
 * rows.
 */
using System.Collections.Generic;

using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public class RennotiaRelMdoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with a null context.
        /// </summary>
        public RennotiaRelMdoModulo() : this(null)
        {

        }

        /// <summary>
        /// Distinct service types taken from part sales. Only TipoPecas fills it, so it must run
        /// before the zero-fill loops that read it.
        /// </summary>
        public List<RennotiaRelMdoDtsAuxModel> dtsAux { get; set; } = new List<RennotiaRelMdoDtsAuxModel>();
        /// <summary>
        /// Report rows, found by the triple TipoServico, TipoRegistro and Ordem. The same list is
        /// returned to the caller.
        /// </summary>
        public List<RennotiaRelMdoResultModel> DtsMdo { get; set; } = new List<RennotiaRelMdoResultModel>();

        public RennotiaRelMdoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {

        }

        public List<RennotiaRelMdoResultModel> GeraDadosRelMdo(RennotiaRelMdoParametrosModel parametros)
        {
            string slcOrdem = string.Empty;

            // Equal dates pass; only a start later than the end throws.
            if (parametros.PeriodoEmissaoNotaFiscalInicial > parametros.PeriodoEmissaoNotaFiscalFinal)
            {
                // data final inferior a data inicial.
                throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }

            // Peças
            TipoPecas(parametros); //tipo peça.
            DadosGrupos(parametros);  //grupo.
                                      // MDO
            foreach (RennotiaRelMdoResultServicoModel item in new FatMovimentoCapaModulo().ObtemDadosMdoTipoServicos(parametros))
            {
                // Nullable arithmetic: if Valor or Quantidade is null the product is null.
                decimal? valorTotal = item.Valor * item.Quantidade;

                // The stored Valor is the line total after discount. For example, Valor 50,
                // Quantidade 3 and Desconto 20 give 150 - 20 = 130.
                decimal? valorServDescontoUnit = valorTotal - item.Desconto;
                decimal? quantidadeServico = item.Quantidade;
                decimal? descontoServico = item.Desconto;

                // The service key is Empresa.Categoria, for example "1.7".
                slcOrdem = item.Empresa + "." + item.Categoria;
                // A linear search. Lines with the same type and key merge into one row.
                RennotiaRelMdoResultModel dadosMdo = DtsMdo.Find(x => x.TipoServico == item.TipoServico && x.TipoRegistro == "S" && x.Ordem == slcOrdem);

                if (dadosMdo == null)
                {
                    DtsMdo.Add(new RennotiaRelMdoResultModel()
                    {
                        TipoServico = item.TipoServico,
                        DesTipoServico = item.DesTipoServico,
                        TipoRegistro = "S",
                        DesTipoRegistro = "Vendas de SERVIÇOS",
                        DesTotalTipoServico = "Total SERVIÇOS",
                        Ordem = slcOrdem,
                        DesOrdem = item.DesCategoria,
                        Empresa = item.Empresa,

                        Valor = valorServDescontoUnit,
                        Quantidade = item.Quantidade,
                        Desconto = item.Desconto,

                    });
                }
                else
                {
                    // If either side is null, the nullable sum becomes null and stays null for
                    // later lines.
                    dadosMdo.Valor = dadosMdo.Valor + valorServDescontoUnit;
                    dadosMdo.Quantidade = dadosMdo.Quantidade + quantidadeServico;
                    dadosMdo.Desconto = dadosMdo.Desconto + descontoServico;
                }
            }

            //Gera todos os grupos para agrupar.
            foreach (RennotiaRelMdoDtsAuxModel itemDtsAux in dtsAux)
            {
                // The category query runs again for each recorded type, with the same parameters
                // each time.
                foreach (RennotiaRelMdoResultDtsCategoria item in new OfiCategoriaServicoModulo().ObtemDadosMdoCategoriaServicos(parametros))
                {
                    slcOrdem = item.Empresa + "." + item.CategoriaServico;

                    // Only missing combinations are added, so rows summed above keep their totals.
                    RennotiaRelMdoResultModel dadosMdo = DtsMdo.Find(x => x.TipoServico == itemDtsAux.TipoServico && x.TipoRegistro == "S" && x.Ordem == slcOrdem);

                    if (dadosMdo == null)
                    {
                        // Zero rows leave Empresa and Desconto unset, unlike summed rows.
                        DtsMdo.Add(new RennotiaRelMdoResultModel
                        {
                            TipoServico = itemDtsAux.TipoServico,
                            DesTipoServico = itemDtsAux.DesTipoServico,
                            TipoRegistro = "S",
                            DesTipoRegistro = "Vendas de SERVIÇOS",
                            DesTotalTipoServico = "Total SERVIÇOS",
                            Ordem = slcOrdem,
                            DesOrdem = item.DesCategoria,

                            Valor = 0,
                            Quantidade = 0,
                        });
                    }
                }
            }

            return DtsMdo;
        }

        /// <summary>
        /// Sums part sales per type and Empresa.Marca.Grupo key, and records each new service type
        /// in dtsAux.
        /// </summary>
        public void TipoPecas(RennotiaRelMdoParametrosModel parametros)
        {
            foreach (RennotiaRelMdoResultModel item in new FatMovimentoCapaModulo().ObtemDadosMdoTipoPecas(parametros))
            {
                // Part keys have three parts, Empresa.Marca.Grupo. The "P" marker keeps them apart
                // from the "S" keys even if the strings match.
                string slcOrdem = item.Empresa + "." + item.Marca + "." + item.Grupo;


                // Grupo tipo peça de serviço.
                if (dtsAux.FindAll(x => x.TipoServico == item.TipoServico).Count == 0)
                {
                    // Runs only when the type is not yet listed, so the first description seen for
                    // a type is the one kept.
                    dtsAux.Add(new RennotiaRelMdoDtsAuxModel()
                    {
                        TipoServico = item.TipoServico,
                        DesTipoServico = item.DesTipoServico,

                    });
                }

                // Same lookup as for services, but with the "P" marker and the three-part key.
                RennotiaRelMdoResultModel dadosMdo = DtsMdo.Find(x => x.TipoServico == item.TipoServico && x.TipoRegistro == "P" && x.Ordem == slcOrdem);

                if (dadosMdo == null)
                {
                    DtsMdo.Add(new RennotiaRelMdoResultModel
                    {
                        TipoServico = item.TipoServico,
                        DesTipoServico = item.DesTipoServico,
                        TipoRegistro = "P",
                        DesTipoRegistro = "Vendas de PEÇAS",
                        DesTotalTipoServico = "Total PEÇAS",

                        Empresa = item.Empresa,
                        Marca = item.Marca,
                        Grupo = item.Grupo,
                        DesOrdem = item.DesGrupo,
                        Valor = item.Valor,
                        Quantidade = item.Quantidade,
                        Desconto = item.Desconto,

                        Ordem = slcOrdem
                    });
                }
                else
                {
                    // Part values are added as given, with no quantity multiply or discount
                    // subtraction, unlike the service loop.
                    dadosMdo.Valor = dadosMdo.Valor + item.Valor;
                    dadosMdo.Quantidade = dadosMdo.Quantidade + item.Quantidade;
                    dadosMdo.Desconto = dadosMdo.Desconto + item.Desconto;
                }
            }
        }

        /// <summary>
        /// Makes every part group appear under each recorded service type, adding a zero row where
        /// no sale exists.
        /// </summary>
        public void DadosGrupos(RennotiaRelMdoParametrosModel parametros)
        {
            foreach (RennotiaRelMdoDtsAuxModel itemDtsAux in dtsAux)
            {
                // The group query runs once per recorded type. With no part sales, dtsAux is empty
                // and nothing is added.
                foreach (RennotiaRelMdoResultDtsGrupo item in new PecGrupoModulo().ObtemDadosMdoGrupos(parametros))
                {
                    string slcOrdem = item.Empresa + "." + item.Marca + "." + item.Grupo;

                    // Rows already summed by TipoPecas are found here and left untouched.
                    RennotiaRelMdoResultModel dadosMdo = DtsMdo.Find(x => x.TipoServico == itemDtsAux.TipoServico && x.TipoRegistro == "P" && x.Ordem == slcOrdem);

                    if (dadosMdo == null)
                    {
                        DtsMdo.Add(new RennotiaRelMdoResultModel
                        {
                            TipoServico = itemDtsAux.TipoServico,
                            DesTipoServico = itemDtsAux.DesTipoServico,
                            TipoRegistro = "P",
                            DesTipoRegistro = "Vendas de PEÇAS",
                            DesTotalTipoServico = "Total PEÇAS",

                            Empresa = item.Empresa,
                            Marca = item.Marca,
                            Grupo = item.Grupo,
                            DesOrdem = item.DesGrupo,

                            Valor = 0,
                            Quantidade = 0,
                            Desconto = 0,

                            Ordem = slcOrdem
                        });
                    }
                }
            }
        }
    }
}
