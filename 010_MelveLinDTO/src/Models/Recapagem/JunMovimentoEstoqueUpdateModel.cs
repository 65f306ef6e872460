/*
 * Builds one object from two inputs by plain assignment, with no validation or defaulting, so it
 * carries exactly what the caller supplied.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Parameters of an UPDATE of JUN_MOVIMENTO_ESTOQUE: the new values (registro) under their own names and the key of
    /// the row to change (identificadorRegistro) as Original*.
    /// </summary>
    public class JunMovimentoEstoqueUpdateModel : JunMovimentoEstoqueModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// Leaves every property at its default: 0 for the Original* keys, null for strings and
        /// nullables, '\0' for chars and DateTime.MinValue for DtaMovimento. The object is then
        /// filled through its setters.
        /// </summary>
        public JunMovimentoEstoqueUpdateModel()
        {
        }

        /// <summary>
        /// Both arguments are dereferenced at once, so a null for either throws
        /// NullReferenceException. Example: identificadorRegistro 1/2/5 and registro with Sequencia
        /// 6 give OriginalSequencia 5 and Sequencia 6, so the key can change along with the data.
        /// </summary>
        public JunMovimentoEstoqueUpdateModel(JunMovimentoEstoqueModel registro, JunMovimentoEstoqueBaseModel identificadorRegistro)
        {
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalSequencia = identificadorRegistro.Sequencia;

            // Values are copied one property at a time, without reflection, so a property added to
            // JunMovimentoEstoqueModel stays at its default here until a matching line is added.
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            Sequencia = registro.Sequencia;
            CodigoItemAlvodor = registro.CodigoItemAlvodor;
            ItemEstoque = registro.ItemEstoque;
            DtaMovimento = registro.DtaMovimento;
            TipoOperacao = registro.TipoOperacao;
            Quantidade = registro.Quantidade;
            ValTotalItem = registro.ValTotalItem;
            Documento = registro.Documento;
            Observacao = registro.Observacao;
            NroOsConsumo = registro.NroOsConsumo;
            NumeroNotaFiscal = registro.NumeroNotaFiscal;
            SerieNotaFiscal = registro.SerieNotaFiscal;
            TipoTransacao = registro.TipoTransacao;
            Contador = registro.Contador;
            Ordem = registro.Ordem;
            DtaEnvioAlvodor = registro.DtaEnvioAlvodor;
            StatusEnvioAlvodor = registro.StatusEnvioAlvodor;
            TipoMovimento = registro.TipoMovimento;
            IdMovimentoAlvodor = registro.IdMovimentoAlvodor;
        }
    }
}
