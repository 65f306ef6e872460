/*
 * Builds a SelRegistro selection over AFX_TIPO_MOVIMENTO, filtered to one identificador, then
 * executes it and returns it.
 */
using MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

#nullable disable
namespace MelveLin.Contabilidade.Modulo.AtivoFixo
{
    public class AfxTipoMovimentoModulo : BaseModulo, IAfxTipoMovimentoModulo
    {
        public AfxTipoMovimentoModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        public SelRegistro SelRegistro(string identificador, string selecionados = "", bool multipla = false)
        {
            // Only "BV", "BT" or "AT" get past this check. Any other value throws a
            // BeltaroException before the query text is built.
            if (identificador != "BV" && identificador != "BT" && identificador != "AT")
            {
                throw new BeltaroException("Identificador inválido para SelRegistroTipoMovimentoAfx");
            }

            // The key column "Código" is marked as non-string. Fields are separated with "." and
            // records with ",". The values in selecionados are handed to the selection unchanged.
            var caracteristica = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multipla,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                Colunas = new[] { "Código", "Descrição" },
                fCommandText = @"SELECT TIPO_MOVIMENTO, DES_TIPO_MOVIMENTO 
                                    FROM AFX_TIPO_MOVIMENTO
                                   WHERE IDENTIF = '" + identificador + @"'",
                fSelecionados = selecionados
            };

            // The configured query only runs on this call, so the object comes back to the caller
            // already executed.
            caracteristica.execute();

            return caracteristica;
        }
    }
}
