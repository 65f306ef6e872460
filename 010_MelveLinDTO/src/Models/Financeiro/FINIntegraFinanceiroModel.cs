/*
 * Plain data carrier with no validation attributes. It pairs an unprefixed set of values (Empresa,
 * Revenda, Usuario, LoginUsuario) with a parallel p-prefixed set, and keeps flags such as
 * Espelhado and HabilitaMonitor as strings.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{

    public class FINIntegraFinanceiroModel
    {
        public int Empresa { get; set;  }
        public int Revenda { get; set;  }
        public int Usuario { get; set;  }
        public string Espelhado { get; set; }
        public DateTime DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }
        public string HabilitaMonitor { get; set; }
        public string pTipo { get; set; }
        public int pUsuario { get; set; }
        public int pEmpresa { get; set; }
        public int pRevenda { get; set; }
        public int pFatOperacao { get; set; }
        public string pNotaFatura { get; set; }
        public string pTipoIntegracao { get; set; }
    }
}
