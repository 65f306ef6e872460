using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary> 
    /// Classe Request para Ponta da Tabela de Selecionados da consulta de Contatos. 
    /// </summary> 
    
    public class SelRegistroFonteRequest: BuscaSelRegistro
    { 
        // Todas as informações para consulta já estão na classe base. Método de consulta é igual ao da LoadGrid apenas com tratamento de FrontEnd para Selecionados

        public SelRegistroFonteRequest() { 

        } 
    }
}
