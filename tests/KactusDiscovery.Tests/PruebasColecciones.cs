/*
 * Checks that the system and program configuration collections can be filled, looked up by key or
 * by position, overwritten by position and emptied by key. The system half and the program half
 * run the same steps, so a change to one collection type should be tested the same way in the
 * other.
 */
using KactusDiscovery.ConfigSection;
using Xunit;

namespace KactusDiscovery.Tests
{
    public class PruebasColecciones
    {
        [Fact]
        public void SistemasYProgramasSeAgreganBuscanReemplazanYQuitan()
        {
            var sistemas = new SistemaCollection();
            var kactus = new SistemaElement { Id = "KACTUS", BusinessServer = "localhost:8090" };
            sistemas.Add(kactus);
            sistemas.Add(new SistemaElement { Id = "OTRO", BusinessServer = "localhost:8095" });

            // Lookup by key uses Id, and the first element added sits at index 0. Assert.Same
            // expects the very instance that was added back, not an equal copy.
            Assert.Same(kactus, sistemas["KACTUS"]);
            Assert.Same(kactus, sistemas[0]);
            Assert.True(sistemas.ContainsKey("OTRO"));
            // Assigning at index 1 replaces the element there, so the old key "OTRO" is expected
            // to be gone afterward rather than kept beside "NUEVO".
            sistemas[1] = new SistemaElement { Id = "NUEVO", BusinessServer = "localhost:8096" };
            Assert.False(sistemas.ContainsKey("OTRO"));
            Assert.Equal("NUEVO", sistemas[1].Id);
            sistemas.Remove("KACTUS");
            Assert.False(sistemas.ContainsKey("KACTUS"));

            var programas = new ProgramCollection();
            var empleado = new ProgramElement { Programa = "Empleado", BusinessSever = "localhost:8091" };
            programas.Add(empleado);
            programas.Add(new ProgramElement { Programa = "Nomina", BusinessSever = "localhost:8092" });

            // Programs are keyed by Programa rather than by an Id field.
            Assert.Same(empleado, programas["Empleado"]);
            Assert.Same(empleado, programas[0]);
            programas[1] = new ProgramElement { Programa = "Cliente", BusinessSever = "localhost:8093" };
            Assert.False(programas.ContainsKey("Nomina"));
            Assert.Equal("Cliente", programas[1].Programa);
            programas.Remove("Empleado");
            Assert.False(programas.ContainsKey("Empleado"));
        }
    }
}
