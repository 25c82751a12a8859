/*
 * Adds a NumericSuffixStringGenerator to the fixture's customizations when Customize is called.
 */
namespace AutoFixture {
    internal class NumericSuffixStringCustomization : ICustomization {
        public void Customize(IFixture fixture) {
            fixture.Customizations.Add(new NumericSuffixStringGenerator());
        }
    }
}
