namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    /// <summary>
    /// There are no JsonProperty attributes, so serialization uses the C# names as they stand.
    /// </summary>
    public class RennotiaSgArquivosClaraResponse
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public int NroOs { get; set; }

        /// <summary>
        /// NroSg is a long here but a string in RennotiaClaraClaimResponse.
        /// </summary>
        public long NroSg { get; set; }

        public int Sequencia { get; set; }

        public string FilePath { get; set; }
        
        public string FileName { get; set; }
    }
}
