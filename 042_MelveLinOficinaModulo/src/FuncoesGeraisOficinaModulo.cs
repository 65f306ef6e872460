/*
 * Sets up a partial class's shared helper modules: the constructor hands one context to the base
 * class, then builds each helper over the base's DbContext, so all of them except moduloSOBVW work
 * through that context.
 */
namespace MelveLin.Oficina.Modulo
{
    using Dapper;
    using MelveLin.DTO;
    using MelveLin.Geral;
    using MelveLin.Geral.Modulos;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.IntegracaoContabil;
    using MelveLin.Modulo;
    using MelveLin.Modulo.Faturamento;
    using MelveLin.Seguranca;
    using MelveLin.Utils;
    using MelveLin.Utils.Enums;
    using MelveLin.Veiculo.Modulo;
    using MimeKit;
    using QRCoder;
    using System.ComponentModel.DataAnnotations;
    using System.Data.SqlTypes;
    using System.Security.Cryptography;

    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        private readonly FuncoesGerais funcoesGerais;
        private readonly Geral.Modulos.GerAprovacaoModulo gerAprovacaoModulo;
        /// <summary>
        /// Built with its own parameterless constructor at construction time, so it does not
        /// receive the context passed to this class.
        /// </summary>
        private readonly Fabrica.VW.Modulo.SOBVWModulo moduloSOBVW = new Fabrica.VW.Modulo.SOBVWModulo();

        private OfiContratoRevisaoServicoModulo ofiContratoRevisaoServicoModulo;
        private OfiContratoRevisaoPecaModulo ofiContratoRevisaoPecaModulo;


        /// <summary>
        /// Passes null as the context to the main constructor, so all setup stays in one place.
        /// </summary>
        public FuncoesGeraisOficinaModulo() : this(null)
        {
        }

        public FuncoesGeraisOficinaModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            // Reads the base class's DbContext property instead of the dbContext argument, so
            // these helpers get the value exposed after base(dbContext) has run.
            this.funcoesGerais = new FuncoesGerais(DbContext);
            this.gerAprovacaoModulo = new Geral.Modulos.GerAprovacaoModulo(DbContext);
            this.ofiContratoRevisaoServicoModulo = new OfiContratoRevisaoServicoModulo(DbContext);
            ofiContratoRevisaoPecaModulo = new OfiContratoRevisaoPecaModulo(DbContext);
        }
    }
}
