
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    /// <summary>
    /// Header and payee of one 4010 report event (payments to individuals).
    /// </summary>
    public class FatEFDEvtPgtoCredPFModel {
        public string ID { get; set; }
        public string IndRetif { get; set; }
        public string NrRecibo { get; set; }
        public string PerApur { get; set; }
        public string TpAmb { get; set; } // 1-Produção; 2-Produção restrita
        public string ProcEmi { get; set; } // 1-Aplicativo do Contribuinte; 2-Aplicativo base web de referência do Sistema Público de Escrituração Digital; 3-Aplicativo do Fisco e 4-Nota Fiscal Fatura Eletrônica - NFF
        public string VerProc { get; set; } // Informar a versão do aplicativo emissor do evento
        public string TpInsc { get; set; } // 1-CPF, 2-CNPJ, 3-CAEPF e 4-CNO
        /// <summary>
        /// Holds the full registration number; the getter returns only a prefix.
        /// </summary>
        private string _NrInsc;
        public string NrInsc {
            // Returns the first 8 characters, e.g. "12345678000190" gives "12345678". A null or
            // shorter value is returned as it is.
            get { return _NrInsc?.Length > 8 ? _NrInsc.Substring(0, 8) : _NrInsc; }
            set { _NrInsc = value; }
        } // Informar o número de inscrição no CNPJ Base, do contribuinte que está apresentando a informação
        public string NatJur { get; set; } // Natureza Jurídica do contribuinte nos termos determinados na versão mais atual da Tabela de Natureza Jurídica do eSocial.
        public string TpInscEstab { get; set; }
        public string NrInscEstab { get; set; } // Informar o CNPJ do Estabelecimento do Contribuinte
        public string NmRazaoEstab { get; set; }
        public string StatusEvtRet { get; set; }
        public string StatusEvento { get; set; }
        public string ProtocoloEnvio { get; set; }

        public string CPFBenef { get; set; }
        public string NmBenef { get; set; }
        /// <summary>
        /// Holds the same CPF and name as the two fields above; both places must be filled
        /// consistently.
        /// </summary>
        public IdeBenef IdeBenef { get; set; }
        public string CodFornecedor { get; set; }
    }
}
