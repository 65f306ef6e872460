/*
 * Carries caller context (Empresa, Revenda, Usuario, login, processing date and two string flags)
 * alongside a p-prefixed parameter set. pCaixa and pBanco are nullable and may be left unset,
 * while pEmpresa and pRevenda read 0 when not given.
 */
using System;
using MelveLin.DTO.Enums;

namespace MelveLin.DTO.Models.Financeiro
{
    public class RefCruzadaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public string Espelhado { get; set; }

        public DateTime DataProcessamento { get; set; }

        public string LoginUsuario { get; set; }

        public string HabilitaMonitor { get; set; }

        public int pEmpresa { get; set; }

        public int pRevenda { get; set; }

        public int? pCaixa { get; set; }

        public int? pBanco { get; set; }

        public string pOrigem { get; set; }

        public string pTipo { get; set; }

        public string pOperacao { get; set; }

        public string pTipoCobranca { get; set; }

        public string pPagarReceber { get; set; }
    }
}
