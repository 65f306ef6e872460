/*
 * Builds one flat object from a new vehicle record and the key of the record it replaces. The old
 * key goes into the Original* properties, next to the new values inherited from
 * VeiFichaIndividualVeiculoModel.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiFichaIndividualVeiculoUpdateModel : VeiFichaIndividualVeiculoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalVeiculo { get; set; }
        public long OriginalNumeroFicha { get; set; }

        /// <summary>
        /// Only Empresa, Revenda, Veiculo and NumeroFicha get Original copies, and every other
        /// field comes from registroBase alone. A null argument throws NullReferenceException when
        /// it is first read. Declaring this constructor leaves the class without a parameterless
        /// one.
        /// </summary>
        public VeiFichaIndividualVeiculoUpdateModel(VeiFichaIndividualVeiculoModel registroBase, VeiFichaIndividualVeiculoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalVeiculo = registroOriginal.Veiculo;
            Veiculo = registroBase.Veiculo;
            OriginalNumeroFicha = registroOriginal.NumeroFicha;
            NumeroFicha = registroBase.NumeroFicha;
            DataFicha = registroBase.DataFicha;
            NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            SerieNotaFiscal = registroBase.SerieNotaFiscal;
            TipoTransacao = registroBase.TipoTransacao;
            Contador = registroBase.Contador;
            Contato = registroBase.Contato;
            Fatoperacao = registroBase.Fatoperacao;
            EntradaSaida = registroBase.EntradaSaida;
        }
    }
}
