/*
 * The object is built only by its constructor. It reads six key values from registroOriginal into
 * the Original* properties, and every field of registroBase into the inherited ones. For example,
 * moving a row from Contador 1 to Contador 2 gives OriginalContador 1 and Contador 2, while the
 * other keys match when they did not change.
 */
namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class CacClienteSelUpdateModel : CacClienteSelModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalPastaSelecao { get; set; }
        public long OriginalSelecao { get; set; }
        public int OriginalCliente { get; set; }
        public int OriginalContador { get; set; }

        /// <summary>
        /// Both arguments are dereferenced directly, so neither may be null. Passing the same
        /// object for both yields Original* values equal to the current keys.
        /// </summary>
        public CacClienteSelUpdateModel(CacClienteSelModel registroBase, CacClienteSelBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalPastaSelecao = registroOriginal.PastaSelecao;
            OriginalSelecao = registroOriginal.Selecao;
            OriginalCliente = registroOriginal.Cliente;
            OriginalContador = registroOriginal.Contador;
            this.PastaSelecao = registroBase.PastaSelecao;
            this.Cliente = registroBase.Cliente;
            this.Selecao = registroBase.Selecao;
            this.Contador = registroBase.Contador;
            this.Empresa = registroBase.Empresa;
            this.Revenda = registroBase.Revenda;
            // Each non-key field is copied as is. A field added to CacClienteSelModel stays at its
            // default here unless it is also added to this list.
            this.Excluido = registroBase.Excluido;
            this.Chassi = registroBase.Chassi;
            this.ChaveSelecionada = registroBase.ChaveSelecionada;
            this.DtaTentativa1 = registroBase.DtaTentativa1;
            this.DtaTentativa2 = registroBase.DtaTentativa2;
            this.DtaTentativa3 = registroBase.DtaTentativa3;
            this.EmailEnviado = registroBase.EmailEnviado;
            this.EmpresaOrigem = registroBase.EmpresaOrigem;
            this.EmpresaVendedor = registroBase.EmpresaVendedor;
            this.NroTentativas = registroBase.NroTentativas;
            this.Observacao = registroBase.Observacao;
            this.Resposta = registroBase.Resposta;
            this.RevendaOrigem = registroBase.RevendaOrigem;
            this.RevendaVendedor = registroBase.RevendaVendedor;
            this.TipoRevisaoServico = registroBase.TipoRevisaoServico;
            this.Usuario = registroBase.Usuario;
            this.Vendedor = registroBase.Vendedor;
        }
    }
}
