using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// The expenses posted to a vehicle (VEI_DESPESA_VEICULO), each tied to the document (invoice
    /// number) and counter it came from.
    /// </summary>
    public class VeiDespesaVeiculoModulo : BaseModulo
    {
        public VeiDespesaVeiculoModulo() : this(null) { }

        public VeiDespesaVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Whether the vehicle already has an expense from this document and counter.
        /// </summary>
        public bool VeiculoPossuiDespesa(int empresa, string veiculo, long documento, int contador)
        {
            return ExisteRegistro("VEI_DESPESA_VEICULO",
                                  "EMPRESA = :empresa AND VEICULO = :veiculo AND DOCUMENTO = :documento AND CONTADOR = :contador",
                                  new { empresa, veiculo, documento, contador });
        }
    }
}
