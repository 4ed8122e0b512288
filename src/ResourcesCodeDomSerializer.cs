/*
 * A CodeDOM serializer that both base classes name through DesignerSerializer, changing how their
 * initialization code is generated. Serialize lets TypeCodeDomSerializer produce the type
 * declaration, then finds the initialize method by a decoded name. It removes the variable
 * declaration whose name matches a decoded string and keeps the type named in that declaration's
 * typeof argument. If a type was found, it inserts a replacement declaration at the top, between
 * comment statements. The replacement gets a ComponentResourceManager from a static call that
 * takes that type and the root's ResourceSetName. GetInitializeMethod and GetInitializeMethods
 * govern how the base serializer creates and finds the initialize method, caching the created one
 * in the declaration's UserData.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using DorsaTro.Internationalization.Resources;

/// <summary>
/// Serializer that makes the generated initialization code of dictionary supported forms
/// and user controls read its resources from the configured resource set
/// </summary>
internal class ResourcesCodeDomSerializer : TypeCodeDomSerializer
{
    /// <summary>
    /// The object's identity is the UserData key, so the method created for a declaration is found
    /// again on later calls for the same declaration.
    /// </summary>
    private static object _initializeMethodKey = new object();

    /// <summary>
    /// Serializes the root component and replaces the resources declaration of the initialize method
    /// </summary>
    public override CodeTypeDeclaration Serialize(IDesignerSerializationManager manager, object root, ICollection members)
    {
        // Base serialization runs first and calls the GetInitializeMethod overrides below, so the
        // statements examined next already exist.
        CodeTypeDeclaration declaration = base.Serialize(manager, root, members);
        CodeMemberMethod initializeMethod = FindInitializeMethod(declaration.Members);
        string resourceTypeName = RemoveResourcesDeclaration(initializeMethod);
        // An empty name means no matching declaration was found, or its initializer was not an
        // object creation with a typeof first argument. The declaration is then returned
        // unchanged.
        if (resourceTypeName.Length == 0)
        {
            return declaration;
        }
        CodeStatement resourcesDeclaration = CreateResourcesDeclaration(root, resourceTypeName);
        // Inserting at indexes 0 to 4 places the replacement declaration before every other
        // statement, so each later statement that uses the variable comes after its declaration.
        initializeMethod.Statements.Insert(0, new CodeCommentStatement(""));
        initializeMethod.Statements.Insert(1, new CodeCommentStatement(StringDecoder.Decode("ᒓᒓᒓᒉᒻᓎᓜᓘᓞᓛᓌᓎᓜᒉᓊᓛᓎᒉᓛᓎᓊᓍᒉᓏᓛᓘᓖᒉᓝᓑᓎᒉᒭᒼᒮᒉᓍᓒᓌᓝᓒᓘᓗᓊᓛᓢᒉᓞᓜᓒᓗᓐᒉᓊᒉᓌᓞᓜᓝᓘᓖᒉᒻᓎᓜᓘᓞᓛᓌᓎᒉᒶᓊᓗᓊᓐᓎᓛᒉᒓᒓᒓ")));
        initializeMethod.Statements.Insert(2, new CodeCommentStatement(StringDecoder.Decode("ᒓᒓᒓᒉᒽᓑᓎᒉᓏᓘᓛᓖᒐᓜᒉᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎᒉᓙᓛᓘᓙᓎᓛᓝᓢᒉᓒᓜᒉᓞᓜᓎᓍᒉᓝᓘᒉᓌᓊᓝᓎᓐᓘᓛᓒᓜᓎᒉᓝᓑᓒᓜᒉᓜᓎᓝᒉᓘᓏᒉᓛᓎᓜᓘᓞᓛᓌᓎᓜᒉᓠᓒᓝᓑᓒᓗᒉᓝᓑᓎᒉᓍᓒᓌᓝᓒᓘᓗᓊᓛᓢᒉᒓᒓᒓ")));
        initializeMethod.Statements.Insert(3, resourcesDeclaration);
        initializeMethod.Statements.Insert(4, new CodeCommentStatement(""));
        return declaration;
    }

    /// <summary>
    /// Finds the initialize method among the type's members
    /// </summary>
    private CodeMemberMethod FindInitializeMethod(CodeTypeMemberCollection members)
    {
        CodeMemberMethod initializeMethod = null;
        foreach (CodeTypeMember member in members)
        {
            if (member.Name == StringDecoder.Decode("ᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᒬᓘᓖᓙᓘᓗᓎᓗᓝ"))
            {
                initializeMethod = (CodeMemberMethod)member;
                break;
            }
        }
        return initializeMethod;
    }

    /// <summary>
    /// Creates the resources declaration that reads from the resource set of the root component
    /// </summary>
    private CodeStatement CreateResourcesDeclaration(object root, string resourceTypeName)
    {
        CodeTypeReference resourcesType = new CodeTypeReference(StringDecoder.Decode("ᒭᒼᒮᒻᓎᓜᓘᓞᓛᓌᓎᓜ"));
        CodeTypeOfExpression typeOfExpression = new CodeTypeOfExpression(new CodeTypeReference(resourceTypeName));
        // ResourceSetName is read from the live root at serialization time and embedded in the
        // generated code as a string literal.
        CodePrimitiveExpression resourceSetName = new CodePrimitiveExpression(GetResourceSetName(root));
        CodePropertyReferenceExpression managerReference = new CodePropertyReferenceExpression(
            new CodeMethodInvokeExpression(
                new CodeTypeReferenceExpression(resourcesType),
                StringDecoder.Decode("ᒻᓎᓜᓘᓞᓛᓌᓎᓜ"),
                new CodeExpression[] { typeOfExpression, resourceSetName }),
            StringDecoder.Decode("ᒶᓊᓗᓊᓐᓎᓛ"));
        // The declared type is ComponentResourceManager, and the variable name matches the one
        // FindResourcesDeclaration searches for, so generated statements that use it keep
        // referring to a declared variable.
        return new CodeVariableDeclarationStatement(typeof(ComponentResourceManager), StringDecoder.Decode("ᓛᓎᓜᓘᓞᓛᓌᓎᓜ"), managerReference);
    }

    /// <summary>
    /// Gets the resource set name of a dictionary supported form or user control
    /// </summary>
    private string GetResourceSetName(object root)
    {
        string resourceSetName = "";
        // Only one of the two casts can succeed, because Form and UserControl are unrelated. Any
        // other root yields an empty literal.
        PELRETOFormBase form = root as PELRETOFormBase;
        if (form != null)
        {
            resourceSetName = form.ResourceSetName;
        }
        PELRETOUserControlBase userControl = root as PELRETOUserControlBase;
        if (userControl != null)
        {
            resourceSetName = userControl.ResourceSetName;
        }
        return resourceSetName;
    }

    /// <summary>
    /// Removes the generated resources declaration and returns the type name it referred to
    /// </summary>
    private string RemoveResourcesDeclaration(CodeMemberMethod initializeMethod)
    {
        string resourceTypeName = "";
        CodeVariableDeclarationStatement declaration = FindResourcesDeclaration(initializeMethod);
        if (declaration != null)
        {
            // The removed statement object is still held, so its initializer can be read after it
            // leaves the method.
            initializeMethod.Statements.Remove(declaration);
            resourceTypeName = GetResourceTypeName(declaration);
        }
        return resourceTypeName;
    }

    /// <summary>
    /// Gets the type name passed to the resource manager's constructor
    /// </summary>
    private string GetResourceTypeName(CodeVariableDeclarationStatement declaration)
    {
        string resourceTypeName = "";
        CodeObjectCreateExpression creation = declaration.InitExpression as CodeObjectCreateExpression;
        if (creation != null)
        {
            // Only a typeof expression in the first constructor argument yields a name; any other
            // argument gives empty.
            CodeTypeOfExpression typeOfExpression = creation.Parameters[0] as CodeTypeOfExpression;
            if (typeOfExpression != null)
            {
                // BaseType supplies the type's name as stored in the CodeTypeReference.
                resourceTypeName = typeOfExpression.Type.BaseType;
            }
        }
        return resourceTypeName;
    }

    /// <summary>
    /// Finds the resources declaration in the initialize method
    /// </summary>
    private CodeVariableDeclarationStatement FindResourcesDeclaration(CodeMemberMethod initializeMethod)
    {
        CodeVariableDeclarationStatement declaration = null;
        foreach (CodeStatement statement in initializeMethod.Statements)
        {
            // The first variable declaration with the matching name wins, and later ones are left
            // in place.
            if (statement is CodeVariableDeclarationStatement
                && ((CodeVariableDeclarationStatement)statement).Name == StringDecoder.Decode("ᓛᓎᓜᓘᓞᓛᓌᓎᓜ"))
            {
                declaration = statement as CodeVariableDeclarationStatement;
                break;
            }
        }
        return declaration;
    }

    /// <summary>
    /// The base serializer asks here for the method that receives the statements for value. Every
    /// value in one declaration shares the same method.
    /// </summary>
    protected override CodeMemberMethod GetInitializeMethod(IDesignerSerializationManager manager, CodeTypeDeclaration typeDecl, object value)
    {
        if (manager == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode("ᓖᓊᓗᓊᓐᓎᓛ"));
        }
        if (typeDecl == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode("ᓝᓢᓙᓎᒭᓎᓌᓕ"));
        }
        if (value == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode("ᓟᓊᓕᓞᓎ"));
        }

        // A cached method means this declaration was already handled, so neither the method nor
        // the constructor is created again.
        CodeMemberMethod initializeMethod = typeDecl.UserData[_initializeMethodKey] as CodeMemberMethod;
        if (initializeMethod == null)
        {
            initializeMethod = new CodeMemberMethod();
            initializeMethod.Name = StringDecoder.Decode("ᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᒬᓘᓖᓙᓘᓗᓎᓗᓝ");
            initializeMethod.Attributes = MemberAttributes.Private;
            // The method is cached before it is added anywhere, and the constructor that calls it
            // is added once alongside.
            typeDecl.UserData[_initializeMethodKey] = initializeMethod;

            CodeConstructor constructor = new CodeConstructor();
            // The generated constructor calls the initialize method on this with no arguments.
            constructor.Statements.Add(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), StringDecoder.Decode("ᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᒬᓘᓖᓙᓘᓗᓎᓗᓝ"), new CodeExpression[0]));
            typeDecl.Members.Add(constructor);
        }
        return initializeMethod;
    }

    /// <summary>
    /// Returns the existing parameterless method with the decoded name as the only initialize
    /// method, or an empty array if there is none.
    /// </summary>
    protected override CodeMemberMethod[] GetInitializeMethods(IDesignerSerializationManager manager, CodeTypeDeclaration typeDecl)
    {
        if (manager == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode("ᓖᓊᓗᓊᓐᓎᓛ"));
        }
        if (typeDecl == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode("ᓝᓢᓙᓎᒭᓎᓌᓕ"));
        }

        foreach (CodeTypeMember member in typeDecl.Members)
        {
            CodeMemberMethod method = member as CodeMemberMethod;
            // Requiring no parameters excludes overloads that share the name.
            if (method != null
                && method.Name.Equals(StringDecoder.Decode("ᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᒬᓘᓖᓙᓘᓗᓎᓗᓝ"))
                && method.Parameters.Count == 0)
            {
                return new CodeMemberMethod[] { method };
            }
        }
        return new CodeMemberMethod[0];
    }
}
