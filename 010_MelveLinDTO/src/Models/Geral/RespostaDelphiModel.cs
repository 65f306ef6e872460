/*
 * Reply shape with an Erro code and a Mensagens list, a public field that starts empty. The
 * wrapper starts with a fresh Resposta, so neither is null on creation.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
    public class RespostaDelphiModel
    {
        public int Erro { get; set; }
        public List<String> Mensagens = new List<String>();

    }
    public class RespostaGenericaDelphiModel
    {
        public RespostaDelphiModel Resposta { get; set; } = new RespostaDelphiModel();
    }
}
