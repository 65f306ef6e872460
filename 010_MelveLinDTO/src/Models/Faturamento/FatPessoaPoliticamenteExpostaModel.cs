/*
 * Holds a single nullable char value, with no validation attributes.
 */
namespace MelveLin.DTO.Models.Faturamento;
public class FatPessoaPoliticamenteExpostaModel
{
    public char? PessoaPoliticamenteExposta { get; set; }
}
