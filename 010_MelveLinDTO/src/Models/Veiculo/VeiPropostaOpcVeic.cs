namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Classe responsável por representar um VeiPropostaOpcVeic.
    /// </summary>
    public class VeiPropostaOpcVeic
    {
        ///<inheritdoc cref="int"/>
        public int Empresa { get; set; }
        ///<inheritdoc cref="int"/>
        public int Revenda { get; set; }
        ///<inheritdoc cref="int"/>
        public int Proposta { get; set; }
        ///<inheritdoc cref="string"/>
        public string Modelo { get; set; }
        ///<inheritdoc cref="int"/>
        public int Opcional { get; set; }
        ///<inheritdoc cref="decimal?"/>
        public decimal? ValOpcional { get; set; }
    }
}
