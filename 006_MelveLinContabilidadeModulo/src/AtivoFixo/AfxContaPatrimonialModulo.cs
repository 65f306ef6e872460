/*
 * Configures and runs a SelRegistro picker that lists the conta patrimonial codes and descriptions
 * of one empresa and revenda.
 */
using MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Contabilidade.Modulo.AtivoFixo
{
   public class AfxContaPatrimonialModulo : BaseModulo, IAfxContaPatrimonialModulo
    {
        #region CONSTRUTORES

        public AfxContaPatrimonialModulo(IMelveLinDbContext dbContext = null)
            : base(dbContext)
        {
        }

        #endregion

        #region MÔDULOS
        #endregion

        #region PROPRIEDADES
        #endregion

        #region MÉTODOS

        public SelRegistro SelRegistro(int empresa, int revenda, string selecionados = "", bool multipla = false)
        {
            var registro = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multipla,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Código", "Descrição" }
            };

            // empresa and revenda are integers written directly into the text; no ORDER BY is
            // given, so row order is whatever the database returns.
            registro.fCommandText = $@"SELECT CONTA_PATRIMONIAL,
                                         DES_CONTA_PATRIMONIAL
                                    FROM AFX_CONTA_PATRIMONIAL
                                   WHERE EMPRESA = {empresa}
                                     AND REVENDA = {revenda}";

            // The selection is assigned before execute, as in the asset picker, and the configured
            // component is returned to the caller.
            registro.fSelecionados = selecionados;
            registro.execute();

            return registro;
        }

        #endregion
    }
}
