using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Workshop customer classification model (OFI_CLASSIFICACAO_CLIENTE): for each type
    /// (F, T or P) a set of classifications, each owning a percentage band from perInicial to
    /// perFinal.
    /// </summary>
    public class OfiClassificacaoClienteModulo : BaseModulo
    {
        public OfiClassificacaoClienteModulo() : this(null) { }
        public OfiClassificacaoClienteModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The classification bands of the store, ordered by type and start of the band.
        /// </summary>
        public List<OfiClassificacaoClienteModel> GetMntModeloClassificacaoClientesOficina(int empresa, int revenda)
        {
            return DbContext.ObterLista<OfiClassificacaoClienteModel>(@"SELECT EMPRESA empresa,
                                                                               REVENDA revenda,
                                                                               CLASSIFICACAO classificacao,
                                                                               TIPO tipo,
                                                                               PER_INICIAL perInicial,
                                                                               PER_FINAL perFinal
                                                                          FROM OFI_CLASSIFICACAO_CLIENTE
                                                                         WHERE EMPRESA = :empresa
                                                                           AND REVENDA = :revenda
                                                                         ORDER BY TIPO, PER_INICIAL",
                new { empresa, revenda });
        }

        /// <summary>
        /// Checks the bands before they are saved. Returns "Ok" when, within each type, every band
        /// lies inside 0..100 with its start not after its end, and no two bands of the same type
        /// overlap; otherwise the warning to show, naming the first offending classification.
        /// </summary>
        public string VerificaPercentual(List<OfiClassificacaoClienteModel> listaModelClassificacao)
        {
            return ValidaFaixasPercentual(listaModelClassificacao);
        }

        /// <summary>
        /// The band rule behind VerificaPercentual; it needs no database.
        /// </summary>
        public static string ValidaFaixasPercentual(List<OfiClassificacaoClienteModel> listaModelClassificacao)
        {
            if (listaModelClassificacao == null || listaModelClassificacao.Count == 0)
                return "Ok";

            foreach (var grupo in listaModelClassificacao.GroupBy(x => x.tipo))
            {
                OfiClassificacaoClienteModel anterior = null;

                foreach (var faixa in grupo.OrderBy(x => x.perInicial).ThenBy(x => x.perFinal))
                {
                    if (faixa.perInicial < 0 || faixa.perFinal > 100)
                        return $"Classificação {faixa.classificacao} (tipo {faixa.tipo}): os percentuais devem estar entre 0 e 100.";

                    if (faixa.perInicial > faixa.perFinal)
                        return $"Classificação {faixa.classificacao} (tipo {faixa.tipo}): o percentual inicial não pode ser maior que o percentual final.";

                    if (anterior != null && faixa.perInicial <= anterior.perFinal)
                        return $"Classificação {faixa.classificacao} (tipo {faixa.tipo}): a faixa de percentual se sobrepõe à da classificação {anterior.classificacao}.";

                    anterior = faixa;
                }
            }

            return "Ok";
        }

        /// <summary>
        /// Replaces the store's whole classification model with the list given: every row of the
        /// store is deleted, then each band is inserted under the route's company and store. All
        /// in one transaction; any failure rolls back and raises a 412.
        /// </summary>
        public bool UpdateMntModeloClassificacaoClientesOficina(List<OfiClassificacaoClienteModel> listaModelClassificacao, int empresa, int revenda)
        {
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                DbContext.Execute(@"DELETE FROM OFI_CLASSIFICACAO_CLIENTE
                                     WHERE EMPRESA = :empresa
                                       AND REVENDA = :revenda", new { empresa, revenda }, transaction);

                foreach (var item in listaModelClassificacao ?? new List<OfiClassificacaoClienteModel>())
                {
                    DbContext.Execute(@"INSERT INTO OFI_CLASSIFICACAO_CLIENTE (EMPRESA, REVENDA, CLASSIFICACAO, TIPO, PER_INICIAL, PER_FINAL)
                                        VALUES (:empresa, :revenda, :classificacao, :tipo, :perInicial, :perFinal)",
                        new { empresa, revenda, item.classificacao, item.tipo, item.perInicial, item.perFinal }, transaction);
                }

                DbContext.FazCommit(transaction);
                return true;
            }
            catch
            {
                DbContext.FazRollback(transaction);
                throw new BeltaroException("Erro ao atualizar o modelo de classificação de clientes da oficina.", null, 412);
            }
        }
    }
}
