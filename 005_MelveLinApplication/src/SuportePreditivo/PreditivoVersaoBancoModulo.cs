/*
 * Sends, for every branch given by the predictive module, the branch's registration data plus the
 * product, database and web versions and its last invoice date to the predictive support service.
 * Application info is read once and shared by all branches. Each branch's GER_REVENDA row is
 * loaded, filled in and posted before the next branch is handled. Branches with no row are
 * skipped.
 */
using System;
using System.Threading.Tasks;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.SuportePreditivo;
using MelveLin.DTO.Models.SuportePreditivo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.SuportePreditivo
{
    /// <summary>
    /// Reports, for each branch, its identification and the database and web versions to the
    /// predictive support service, one post per branch.
    /// </summary>
    public class PreditivoVersaoBancoModulo : BaseModulo, IPreditivoVersaoBancoModulo
    {
        private readonly IPreditivoModulo _preditivoModulo;
        private readonly IInfoAplicacaoModulo _infoAplicacaoModulo;

        public PreditivoVersaoBancoModulo(IPreditivoModulo preditivoModulo, IInfoAplicacaoModulo infoAplicacaoModulo, IMelveLinDbContext dbContext) : base(dbContext)
        {
            _preditivoModulo = preditivoModulo;
            _infoAplicacaoModulo = infoAplicacaoModulo;
        }

        public async Task IniciaVersaoBanco()
        {
            // The null-conditional reads below leave TipoBanco, VersaoBanco and VersaoWeb null
            // when the info or its database section is missing.
            var info = _infoAplicacaoModulo.ObterInfoAplicacao();
            var revendas = await _preditivoModulo.ObterRevendasAsync();
            foreach (var revenda in revendas)
            {
                // The branches are handled one at a time. Each lookup and post is awaited before
                // the next branch starts.
                var versaoBanco = await ObterVersaoBancoAsync(revenda.Empresa, revenda.Revenda);
                if (versaoBanco == null)
                    continue;

                // Produto is always the name of the assembly that contains this class, whatever
                // the branch.
                versaoBanco.Produto = typeof(PreditivoVersaoBancoModulo).Assembly.GetName().Name;
                versaoBanco.TipoBanco = info?.bancoDados?.tipo;
                versaoBanco.VersaoBanco = info?.bancoDados?.versaoSistema;
                versaoBanco.VersaoWeb = info?.versaoBuildAplicacao;
                // A branch with no invoices is still posted, with a null DataUltNotaFiscal.
                versaoBanco.DataUltNotaFiscal = await ObterDataUltimaNotaFiscalAsync(revenda.Empresa, revenda.Revenda);

                await _preditivoModulo.PostAsync(versaoBanco, "v1/versaoBanco/create");
            }
        }

        private async Task<VersaoBancoModel> ObterVersaoBancoAsync(int empresa, int revenda)
        {
            const string sql = @"select GR.EMPRESA Empresa,
                                        GR.REVENDA Revenda,
                                        GR.RAZAO_SOCIAL RazaoSocial,
                                        GR.CNPJ Cnpj,
                                        GR.NOME_FANTASIA NomeFantasia,
                                        GR.MARCA Marca,
                                        GR.UF Uf,
                                        GR.CIDADE Cidade
                                   from GER_REVENDA GR
                                  where GR.EMPRESA = :empresa
                                    and GR.REVENDA = :revenda";

            // Maps the GER_REVENDA columns onto VersaoBancoModel by their aliases. The caller
            // skips the branch when this yields null.
            return await DbContext.ObterAsync<VersaoBancoModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// The latest entry/exit date of the branch's invoices; null when it has none.
        /// </summary>
        private async Task<DateTime?> ObterDataUltimaNotaFiscalAsync(int empresa, int revenda)
        {
            const string sql = @"select MAX(DTA_ENTRADA_SAIDA)
                                   from FAT_MOVIMENTO_CAPA
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda";

            return await DbContext.ObterScalarAsync<DateTime?>(sql, new { empresa, revenda });
        }
    }
}
