// Stand-in for Brism's prismInterop.js (an ES module), made for this project. Nothing calls into
// it: the stand-in CodeBlock renders plain text.
export {};
