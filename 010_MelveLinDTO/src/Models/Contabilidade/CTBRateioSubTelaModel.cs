namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Apportionment detail row linking a dealer cost centre to its share of the apportionment.
    /// </summary>
    public class CTBRateioSubTelaModel
    {
        /// <summary>
        /// Parametro vindo do Front para identificar a empresa
        /// </summary>
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        /// <summary>
        /// parametro vindo do Front para identificar o Rateio da revenda
        /// </summary>
        public int Rateio { get; set; }

        /// <summary>
        /// parametro vindo do Front para identificar o Centro de custo da revenda
        /// </summary>
        public int RevendaCentroCusto { get; set; }
        /// <summary>
        /// Share held as a decimal. No range is enforced here, so nothing checks that shares add
        /// up.
        /// </summary>
        public decimal Percentual { get; set; }
        public int CentroCusto { get; set; }

    }
}
